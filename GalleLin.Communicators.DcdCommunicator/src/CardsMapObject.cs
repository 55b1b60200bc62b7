/*
 * Caches DCD cards grouped by cardholder, each card with its active access levels and those
 * pending removal. Load takes the writer lock, skips command IDs it has already seen, then moves
 * every cached level of one cardholder (or of all, on the first call) into RemovedAcls and replays
 * the database rows through Add. A level that comes back in a row returns to Acls, one that does
 * not stays pending removal, and a card left with neither is dropped. The Get methods take the
 * reader lock and copy matching cards into new lists, but the CardItem objects are shared and
 * later loads change them.
 */
using Serilog;
using Serilog.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator {
    class CardsMapObject {
        // кеширование объектов загруженных из БД
        // для экономии памяти на одного cardholder будет определено несколько карточек
        protected Dictionary<int, List<CardItem>> CardsMap = new Dictionary<int, List<CardItem>>();
        /// <summary>
        /// Cleared at the end of the first Load; until then Load reads every cardholder and Add2Map
        /// keeps the database date of new cards.
        /// </summary>
        protected bool IsFirstLoad = true;
        /// <summary>
        /// The card last added or merged during the current Load, so consecutive rows for the same
        /// card skip the map lookup.
        /// </summary>
        protected CardItem CurrentItem;
        protected DCDMillenniumNet sqlAccess;

        // время загрузки
        protected DateTime LoadTime;

        // блок Wait предотвращает доступ к кешу другой нити
        protected AsyncReaderWriterLock Wait = new AsyncReaderWriterLock();

        /// <summary>
        /// A row counts as the same card when ID, facility code, encoded number and format all
        /// match; a match with CurrentItem only gains the row's access level, with PinCode and
        /// UpdateDate left as they were.
        /// </summary>
        private void Add(int cardholderID, CardItem cardItem) {
            if (CurrentItem != null && CurrentItem.ID == cardItem.ID && CurrentItem.FacilityCode == cardItem.FacilityCode && CurrentItem.EncodeCardNumber == cardItem.EncodeCardNumber
                && CurrentItem.CardFormatID == cardItem.CardFormatID) {
                UpdateAcl(CurrentItem, cardItem);
            } else {
                CurrentItem = Add2Map(cardholderID, cardItem);
            }
        }
        /// <summary>
        /// Reads only the first level of src, since a card built from a row carries exactly one.
        /// Example: dst Acls {} RemovedAcls {7} with src Acls {7} gives dst Acls {7} RemovedAcls
        /// {}.
        /// </summary>
        private void UpdateAcl(CardItem dst, CardItem src) {
            var acl = src.Acls.First();
            dst.RemovedAcls.Remove(acl);
            dst.Acls.Add(acl);
        }
        /// <summary>
        /// Returns the cached card that now stands for cardItem: cardItem itself when inserted, or
        /// the existing match it was merged into.
        /// </summary>
        private CardItem Add2Map(int cardholderID, CardItem cardItem) {
            var card = cardItem;
            if (!CardsMap.TryGetValue(cardholderID, out List<CardItem> cardList)) {
                cardList = new List<CardItem>() { cardItem };
                // After the first load a newly seen card takes LoadTime instead of its database
                // date, so GetCards reports it to any reader whose last download came before this
                // load.
                if (!IsFirstLoad) {
                    cardItem.UpdateDate = LoadTime;
                }
                CardsMap.Add(cardholderID, cardList);
            } else {
                card = cardList.FirstOrDefault(c =>
                c.ID == cardItem.ID && c.FacilityCode == cardItem.FacilityCode
                && c.EncodeCardNumber == cardItem.EncodeCardNumber && c.CardFormatID == cardItem.CardFormatID);
                if (card == null) {
                    if (!IsFirstLoad) {
                        cardItem.UpdateDate = LoadTime;
                    }
                    cardList.Add(cardItem);
                    card = cardItem;
                } else {
                    // An existing match takes the row's date and PIN, then gets the row's access
                    // level restored.
                    card.UpdateDate = cardItem.UpdateDate;
                    card.PinCode = cardItem.PinCode;
                    UpdateAcl(card, cardItem);
                }
            }
            return card;
        }

        // хранит команды которые были загружены.
        // это может пригодиться при обработке задержанных сообщений сервиса FEP
        protected HashSet<int> CommandsID = new HashSet<int>();

        public CardsMapObject() {
            sqlAccess = DcdCommunicator.Instance.SqlAccess;
        }

        private void MarkAsRemoved(int cardholderID, List<CardItem> cardList, DateTime allSucccessDownloadTime) {
            // Iterates a copy so cards can be removed from cardList inside the loop.
            cardList.ToList().ForEach((l) => {
                // A card not updated since the last download that succeeded everywhere has its
                // older pending removals treated as delivered and dropped; newer cards keep them.
                // Example: Acls {3}, RemovedAcls {5}, old date gives Acls {}, RemovedAcls {3}.
                if (l.UpdateDate <= allSucccessDownloadTime) {
                    l.RemovedAcls.Clear();
                }
                l.RemovedAcls.AddRange(l.Acls);
                l.Acls.Clear();
                // A card with no levels left is dropped, and the cardholder entry goes with its
                // last card.
                if (l.RemovedAcls.Count == 0) {
                    cardList.Remove(l);
                    if (cardList.Count == 0) {
                        CardsMap.Remove(cardholderID);
                    }
                }
                // Stamping with LoadTime makes each surviving card newer than any download before
                // this load, so GetCards returns it.
                l.UpdateDate = LoadTime;
            });
        }
        private void MarkAsRemoved(int cardholderID, DateTime allSuccessDownloadTime) {
            // Cardholder 0 means every cardholder; a snapshot of the map is iterated because
            // entries may be removed.
            if (cardholderID == 0) {
                foreach (var card in CardsMap.ToList()) {
                    MarkAsRemoved(card.Key, card.Value, allSuccessDownloadTime);
                }
            } else {
                if (CardsMap.TryGetValue(cardholderID, out List<CardItem> cardList)) {
                    MarkAsRemoved(cardholderID, cardList, allSuccessDownloadTime);
                }
            }
        }

        public async Task Load(int cardholderID, DateTime allSuccessDownloadTime, DateTime loadTime, int commandID) {
            try {
                await Wait.EnterWriteLockAsync();
                // часть команд может не дойти до центра, для него время их отработки будет дольше - смысла загружать эти командны нет
                // они отсеекаются при сравнении времен

                // задержанные команды - загружаем каждую команду 1 раз, ищем ее в CommandsID
                if (!CommandsID.Add(commandID)) {
                    // команда уже была загружена
                    return;
                }
                // очищаем кеш команд в 5000 команд, первая загруженная по очереди команда будет удалена из памяти
                // не думаю, что обработка приходящих команд может занимать дольше чем одновременная обработка 5000 команд
                if (CommandsID.Count >= 5000) {
                    CommandsID.Remove(CommandsID.First());
                }
                LoadTime = loadTime;
                // первое обновление кеширует все СКД-карты
                if (IsFirstLoad) {
                    // The first load ignores the requested cardholder and reads them all; ID 0 is
                    // recorded so a later command with ID 0 is skipped.
                    cardholderID = 0;
                    // предотвращаем 2ю попытку прочитать все cardholders - 2й раз загружается малое время
                    // фактически, 2й вызов Load - все запросы после загрузки прочитаются из кеша
                    CommandsID.Add(0);
                }

                var cards = await sqlAccess.Cards_DCDGetListAsync(cardholderID);
                // Reset so the first row goes through Add2Map, which also refreshes date and PIN,
                // instead of merging into a card left from the previous load.
                CurrentItem = null;
                // Marking must come before the replay: each returned row restores its level, and
                // whatever is not returned stays pending removal.
                MarkAsRemoved(cardholderID, allSuccessDownloadTime);
                foreach (var row in cards) {
                    // Taken from each row, because the parameter is 0 on a full load.
                    cardholderID = row.CardholderID;
                    CardItem cardItem = new CardItem(row);
                    Add(cardholderID, cardItem);
                }
                IsFirstLoad = false;
            } finally {
                Wait.ExitWriteLock();
            }
        }

        /// <summary>
        /// Active levels come first with IsActive true, then pending removals with false.
        /// </summary>
        public LinkedList<CardAcl> GetCardAcl(CardItem card) {
            LinkedList<CardAcl> list = new LinkedList<CardAcl>();
            try {
                Wait.EnterReadLock();
                foreach (var a in card.Acls) {
                    list.AddLast(new CardAcl(a, true));
                }
                foreach (var a in card.RemovedAcls) {
                    list.AddLast(new CardAcl(a, false));
                }
                return list;
            } finally {
                Wait.ExitReadLock();
            }
        }

        public LinkedList<CardItem> GetCardsByCardholder(int cardholderID) {
            try {
                LinkedList<CardItem> list = new LinkedList<CardItem>();
                Wait.EnterReadLock();
                if (CardsMap.TryGetValue(cardholderID, out List<CardItem> cards)) {
                    foreach (var card in cards) {
                        list.AddLast(card);
                    }
                }
                return list;
            } finally {
                Wait.ExitReadLock();
            }
        }

        /// <summary>
        /// Matches cards that hold acl either actively or as a pending removal.
        /// </summary>
        public LinkedList<CardItem> GetCardsByAcl(int acl) {
            try {
                LinkedList<CardItem> list = new LinkedList<CardItem>();
                Wait.EnterReadLock();
                foreach (var cards in CardsMap.Values) {
                    foreach (var card in cards) {
                        if (card.Acls.Exists(a => a == acl) || card.RemovedAcls.Exists(a => a == acl)) {
                            list.AddLast(card);
                        }
                    }
                }
                return list;
            } finally {
                Wait.ExitReadLock();
            }
        }

        public LinkedList<CardItem> GetCards(DateTime lastDownloadTime) {
            try {
                LinkedList<CardItem> list = new LinkedList<CardItem>();
                Wait.EnterReadLock();
                foreach (var cards in CardsMap.Values) {
                    foreach (var card in cards) {
                        // Strictly later: a card stamped exactly at lastDownloadTime is not
                        // returned.
                        if (card.UpdateDate > lastDownloadTime) {
                            list.AddLast(card);
                        }
                    }
                }
                return list;
            } finally {
                Wait.ExitReadLock();
            }
        }
        /// <summary>
        /// Includes cards that carry only pending removals.
        /// </summary>
        public IEnumerable<CardItem> GetAllCards() {
            try {
                LinkedList<CardItem> list = new LinkedList<CardItem>();
                Wait.EnterReadLock();
                foreach (var cards in CardsMap.Values) {
                    foreach (var card in cards) {
                        list.AddLast(card);
                    }
                }
                return list;
            } finally {
                Wait.ExitReadLock();
            }
        }
    }
}
