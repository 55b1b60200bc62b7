/*
 * Tracks the outcome of commands sent to one controller as a tree of Tag objects and turns
 * finished branches into hardware events. The root Tag, whose ID is Packet, creates the lock
 * object shared by the whole tree and a timer that calls Collect every 10 seconds; AddChild hangs
 * new tags under any tag. Check finds a tag by ID from the root, sets its ID to Ok or Error, and
 * runs Collect. Collect times out stale tags, propagates failures upward and removes finished
 * leaves; once a non-root tag has no children left, it sends its grant or reject event and runs
 * its commit or reject delegates. EditingTag wraps StartEdit and StopEdit in a using block, so
 * that a tag that is being filled in is neither timed out nor completed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;

using Microsoft.Extensions.Logging;
using GalleLin.Common;

using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.IniFile;
using GalleLin.Common.Extensions;
using GalleLin.Communicators;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Командный тег
    /// </summary>
    sealed class Tag
    {
        /// <summary>
        /// Значения ID
        /// </summary>
        public class Value
        {
            /// <summary>
            /// Пакет команд
            /// </summary>
            public static int Packet = 0;
            /// <summary>
            /// Команда выполнена
            /// </summary>
            public static int Ok = -1;
            /// <summary>
            /// Код ошибки, команда не выполнена
            /// </summary>
            public static int Error = -2;
        }

        /// <summary>
        /// Уникальный ID тега
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// ID doubles as the state: positive means waiting for the controller's answer, Packet (0)
        /// means a grouping tag whose result depends on its children, and Ok (-1) and Error (-2)
        /// mean finished.
        /// </summary>
        private int _ObjectID = 0;
        private int _CompanyID = 0;
        private MercuryDeviceType _DeviceTypeID = MercuryDeviceType.Undefined;
        private CommandType _Command = CommandType.enCcNop;
        private BaseEventValue _GrantMsg = null;
        private BaseEventValue _RejectMsg = null;
        private long _CardNumber = 0;

        /// <summary>
        /// Multicast delegates run by Collect when the tag finishes (_commit on Ok, _reject on
        /// Error) and then set to null, so delegates added before completion run once.
        /// </summary>
        private CommitDelegate _commit;
        private CommitDelegate _reject;

        public MercuryDeviceType OriginTypeID = MercuryDeviceType.Undefined;

        private readonly ILogger<Tag> _logger = CommunicatorSettings.Default.GetLogger<Tag>();
        private System.Threading.Timer _timer = null;
        /// <summary>
        /// Created by the root and passed to every child, so one lock guards the whole tree;
        /// Monitor locks are reentrant, which lets Collect, ClearFailed and the indexer recurse
        /// into children while already holding it.
        /// </summary>
        private readonly object _sync;
        private readonly GalleLin.ServerCommon.Interfaces.IModulesHolder _communicator;
        /// <summary>
        /// 10 * 1000 * 60 = 600000 ms; a non-root tag that still has a positive ID this long after
        /// Created is marked Error by Collect.
        /// </summary>
        private const int _timePeriod = 10 * 1000 * 60; // таймаут ответа, 10 минут

        public override string ToString()
        {
            return string.Format(@"ID:{0}
Created:{1}
ObjectID:{2}
CompanyID:{3}
ObjectTypeID:{4}
Command:{5}
GrantMsg:{6}
RejectMsg:{7}
CardNumber:{8}
Childs count:{9}
OriginTypeID:{10}
OriginID:{11}
Root is {12}"
                , ID, Created
                , _ObjectID
                , _CompanyID
                , _DeviceTypeID
                , _Command
                , _GrantMsg
                , _RejectMsg
                , _CardNumber
                , Childs.Count
                , OriginTypeID
                , OriginID
                , (_Root != null) ? "not null" : "null");
        }

        /// <summary>
        /// Set when the tag object is built and reset by AddChild on a tag whose ID is Packet; the
        /// timeout in Collect is measured from it.
        /// </summary>
        public DateTime Created = DateTime.Now;
        /// <summary>
        /// Sub-tags still being tracked; Collect removes each one once RemoveChecked returns true
        /// for it.
        /// </summary>
        private List<Tag> Childs = new List<Tag>();
        public int OriginID = -1;

        /// <summary>
        /// Equals this for the root and the root for every descendant; IsRoot is just that
        /// comparison, so it holds even after Clear changes the root's ID.
        /// </summary>
        readonly Tag _Root;
        /// <summary>
        /// While true, Collect skips both the timeout and the completion step for this tag.
        /// </summary>
        private bool _IsEditing = false;
        private Controller _controller;

        /// <summary>
        /// Создание корневого тега
        /// </summary>
        /// <param name="communicator"></param>
        /// <param name="controller"></param>
        public Tag(IModulesHolder communicator, Controller controller)
        {
            // Only the communicator is checked; controller is stored as given and is later used
            // for logging, ParentInfo and tenant IDs.
            if (communicator == null)
            {
                throw new ArgumentNullException("CmndTag.CmndTag(): communicator is null");
            }

            _controller = controller;

            // The root keeps ID Packet; the Status setter ignores the root, so only Clear changes
            // its ID.
            ID = Value.Packet;
            _Root = this;
            _communicator = communicator;
            _sync = new object();

            // Only the root starts a timer; children are collected when the root's Collect
            // recurses into them.
            _StartTimer();
        }

        /// <summary>
        /// Создание дочернего тега
        /// </summary>
        /// <param name="tag">ID</param>
        /// <param name="sync">Мьютекс</param>
        /// <param name="communicator"></param>
        /// <param name="root">Корневой тег в этой ветке</param>
        private Tag(int tag, object sync, IModulesHolder communicator, Tag root)
        {
            // A child inherits the controller, lock and communicator of the root passed in, so
            // every tag in one tree logs against the same SCP and sends events through the same
            // communicator.
            _controller = root._controller;
            if (sync == null || communicator == null)
            {
                throw new ArgumentNullException("CommandTag.Tag.Tag(): mutex or communicator is null");
            }

            ID = tag;
            _sync = sync;
            _communicator = communicator;
            _Root = root;
        }

        ~Tag()
        {
            // Only the root owns a timer, and it is disposed here; finalization can happen because
            // the timer's state holds the tag only through a weak reference.
            if (_timer != null && IsRoot)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Запуск таймера
        /// </summary>
        private void _StartTimer()
        {
            if (IsRoot)
            {
                // The first tick comes 10 s after construction and then every 10 s; passing a
                // WeakReference instead of this keeps the timer from keeping the tag alive.
                _timer = new System.Threading.Timer(_OnTimerWeak, state: new WeakReference<Tag>(this), dueTime: 10000, period: 10000);
            }
        }

        /// <summary>
        /// Timer callback that holds the tag only weakly, so an unused tag can be finalized
        /// </summary>
        /// <param name="state"></param>
        private static void _OnTimerWeak(object state)
        {
            // If the tag has already been collected, TryGetTarget fails and the tick does nothing.
            if (state is WeakReference<Tag> weak && weak.TryGetTarget(out Tag tag))
            {
                tag.OnTimer(null);
            }
        }

        /// <summary>
        /// Добавить делегат, который будет вызван после сборки и отправки события
        /// </summary>
        public CommitDelegate AddCommit
        {
            set
            {
                lock (_sync)
                {
                    // += combines delegates, so assigning this property several times queues all
                    // of them instead of replacing earlier ones.
                    _commit += value.Invoke;
                }
            }
        }

        /// <summary>
        /// Добавить делегат, который будет вызван при отклонении команды
        /// </summary>
        public CommitDelegate DoReject
        {
            set
            {
                lock (_sync)
                {
                    // Same accumulation as AddCommit; every assigned delegate runs once when the
                    // tag ends in Error.
                    _reject += value.Invoke;
                }
            }
        }

        /// <summary>
        /// Найти контрл по ID. Контрл в списке дочерних.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public Tag this[int tag]
        {
            get
            {
                lock (_sync)
                {
                    // Depth-first search: this tag first, then each child and its subtree in
                    // insertion order; the first match wins, so a duplicated ID resolves to the
                    // earliest one found, and null means no tag has that ID.
                    if (ID == tag) return this;
                    foreach (Tag child in Childs)
                    {
                        if (child.ID == tag) return child;
                        Tag tmp = child[tag];
                        if (tmp != null) return tmp;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Установить статус выполнения команды
        /// </summary>
        public CommandStatus Status
        {
            get
            {
                lock (_sync)
                {
                    // Only Error reads as Failed; a tag still waiting (positive ID) or a Packet
                    // tag reads as OK.
                    return (ID == Value.Error ? CommandStatus.Failed : CommandStatus.OK);
                }
            }
            set
            {
                lock (_sync)
                {
                    // The root's ID stays Packet no matter what status is reported for it.
                    if (IsRoot) return;

                    switch (value)
                    {
                        case CommandStatus.OK:
                            ID = Value.Ok;
                            break;
                        case CommandStatus.Failed:
                            _logger.LogWarning(string.Format(@"CommandTag.Tag.Status: Status Error. tag({0}), command({1}), objectID({2}), objectType({3}), cardnumber({4})"
                                , ID, _Command, _ObjectID, _DeviceTypeID, _CardNumber));

                            ID = Value.Error;
                            break;
                        // NAK and unknown values end the same way as Failed (ID becomes Error);
                        // they differ only in what is logged.
                        case CommandStatus.NAK:
                            _logger.LogWarning(string.Format(@"CommandTag.Tag.Status: Status NAK. tag({0}), command({1}), objectID({2}), objectType({3}), cardnumber({4})"
                                , ID, _Command, _ObjectID, _DeviceTypeID, _CardNumber));

                            ID = Value.Error;
                            break;
                        default:
                            _logger.LogError(string.Format(@"CommandTag.Tag.Status: Unknown status {0}. tag({1}), command({2}), objectID({3}), objectType({4}), cardnumber({5})"
                            , value, ID, _Command, _ObjectID, _DeviceTypeID, _CardNumber));
                            ID = Value.Error;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Число дочерних тегов
        /// </summary>
        public int Count
        {
            get
            {
                lock (_sync)
                {
                    return Childs.Count;
                }
            }
        }

        /// <summary>
        /// ID объекта
        /// </summary>
        public int ObjectID
        {
            get
            {
                lock (_sync)
                {
                    return _ObjectID;
                }
            }
            set
            {
                lock (_sync)
                {
                    _ObjectID = value;
                }
            }
        }

        /// <summary>
        /// ID компании
        /// </summary>
        public int CompanyID
        {
            get
            {
                lock (_sync)
                {
                    return _CompanyID;
                }
            }
            set
            {
                lock (_sync)
                {
                    _CompanyID = value;
                }
            }
        }

        /// <summary>
        /// ID типа устройства
        /// </summary>
        public MercuryDeviceType DeviceType
        {
            get
            {
                lock (_sync)
                {
                    return _DeviceTypeID;
                }
            }
            set
            {
                lock (_sync)
                {
                    _DeviceTypeID = value;
                }
            }
        }

        /// <summary>
        /// ID типа команды
        /// </summary>
        public CommandType Command
        {
            get
            {
                lock (_sync)
                {
                    return _Command;
                }
            }
            set
            {
                lock (_sync)
                {
                    _Command = value;
                }
            }
        }
        /// <summary>
        /// Предлагаемое событие, если команда успешно выполнена
        /// </summary>
        public BaseEventValue GrantMsg
        {
            get
            {
                lock (_sync)
                {
                    return _GrantMsg;
                }
            }
            set
            {
                lock (_sync)
                {
                    _GrantMsg = value;
                }
            }
        }

        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Предлагаемоет событие, если команда отвергнута
        /// </summary>
        public BaseEventValue RejectMsg
        {
            get
            {
                lock (_sync)
                {
                    return _RejectMsg;
                }
            }
            set
            {
                lock (_sync)
                {
                    _RejectMsg = value;
                }
            }
        }

        /// <summary>
        /// Номер карты
        /// </summary>
        public long CardNumber
        {
            get
            {
                lock (_sync)
                {
                    return _CardNumber;
                }
            }
            set
            {
                lock (_sync)
                {
                    _CardNumber = value;
                }
            }
        }

        /// <summary>
        /// Корневой тег
        /// </summary>
        public Tag Root
        {
            get
            {
                lock (_sync)
                {
                    return _Root;
                }
            }
        }

        /// <summary>
        /// Проверить, является ли этот тег корневым
        /// </summary>
        public bool IsRoot
        {
            get
            {
                lock (_sync)
                {
                    return _Root == this;
                }
            }
        }

        /// <summary>
        /// Добавить дочерний тег
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public Tag AddChild(int tag)
        {
            lock (_sync)
            {
                // The new child shares _sync and _Root, so it can be found later through the
                // root's indexer and is covered by the root's timer.
                Tag child = new Tag(tag, _sync, _communicator, _Root);
                Childs.Add(child);

                // When this tag is a packet (ID 0), its Created moves to the time its latest child
                // was added.
                if (ID == Value.Packet) Created = DateTime.Now;

                return child;
            }
        }

        /// <summary>
        /// Класс для отметки, что данный тег в состоянии редактирования
        /// </summary>
        public void StartEdit()
        {
            lock (_sync)
            {
                // Used through EditingTag; while set, Collect will not time this tag out or finish
                // it even if all its children are done.
                _IsEditing = true;
            }
        }

        /// <summary>
        /// Снять отметку, что данный тег в состоянии редактирования
        /// </summary>
        public void StopEdit()
        {
            lock (_sync)
            {
                _IsEditing = false;
            }
        }

        /// <summary>
        /// Найти контрл с ID и установить его статус в результат выполнения
        /// </summary>
        /// <param name="tag">ID контрла</param>
        /// <param name="status">Выполнена ли команда</param>
        /// <returns></returns>
        public bool Check(int tag, CommandStatus status)
        {
            lock (_sync)
            {
                // Searches from the root, so Check can be called on any tag of the tree with any
                // tag ID in it.
                Tag child = _Root[tag];
                if (child != null)
                {
                    child.Status = status;
                    // Collect runs on the tag Check was called on. Example: root.Check(57, OK)
                    // sets child 57 to -1; root.Collect lets child 57 send its grant event and run
                    // its commits, then removes it.
                    Collect();
                }

                return (child != null);
            }
        }

        /// <summary>
        /// Установить статус ошибки у всех последователей и убрать из них события
        /// </summary>
        public void ClearFailed()
        {
            lock (_sync)
            {
                // The root keeps its ID; every descendant is forced to Error by the recursion
                // below, whatever its state was.
                if (!IsRoot) ID = Value.Error;
                foreach (var tag in Childs)
                {
                    tag.ClearFailed();
                }
                // Each level's Collect then sends its reject event, runs its reject delegates and
                // removes the finished children.
                Collect();
            }
        }

        /// <summary>
        /// Очистить тег и удалить все дочерние теги
        /// </summary>
        public void Clear()
        {
            lock (_sync)
            {
                // Unlike ClearFailed, this drops all children without sending their events or
                // running their delegates, and also sets this tag's ID to Error, even on the root.
                ID = Value.Error;
                _ObjectID = 0;
                _CompanyID = 0;
                _DeviceTypeID = MercuryDeviceType.Undefined;
                _Command = CommandType.enCcNop;
                _GrantMsg = null;
                _RejectMsg = null;
                _CardNumber = 0;
                _IsEditing = false;

                Childs.Clear();
            }
        }

        /// <summary>
        /// Обновление статусов дочерних тегов и передача событий, если выполнение команды завершено
        /// </summary>
        public void Collect()
        {
            lock (_sync)
            {
                try
                {
                    // Проверка таймаута выполнения команды
                    if (ID > 0 && !IsRoot)
                    {
                        // Applies only to tags still waiting for an answer; for example, a tag
                        // created 601 s ago, not being edited, fails here with a "no answer"
                        // warning.
                        if ((DateTime.Now - Created).TotalMilliseconds > _timePeriod && !_IsEditing)
                        {
                            var msg = string.Format("CommandTag.Tag.Collect: no answer. tag({0}), command({1}), objectID({2}), objectType({3}), cardnumber({4})\n"
                                        , ID, _Command, _ObjectID, _DeviceTypeID, _CardNumber);
                            _logger.LogWarning(msg);

                            // Goes to the debug log of this controller's SCP in addition to the
                            // regular logger.
                            DebugLogger.Write(msg, _controller.Scp);

                            ID = Value.Error;
                        }
                    }

                    // Удаление обработанных дочерних элементов
                    for (int i = 0; i < Childs.Count; i++)
                    {
                        var child = Childs[i];
                        // Children are collected first so their final state is known before this
                        // tag decides its own.
                        child.Collect();
                        // A failed child makes every non-root ancestor fail, so a packet succeeds
                        // only if all its sub-commands did; the root itself never fails this way.
                        if (child.ID < 0 && !IsRoot && child.ID == Tag.Value.Error)
                        {
                            ID = Value.Error;
                        }
                    }
                    // Removes children that have finished (negative ID) and have no children of
                    // their own; a packet child whose sub-commands are still pending stays.
                    Childs.RemoveAll(RemoveChecked);

                    // Если отсутствуют дочерние элементы, то можно зафиксировать событие
                    if (Childs.Count == 0 && ID <= 0 && !IsRoot && !_IsEditing)
                    {
                        // Успешность выполнения пакета
                        if (ID != Value.Error) ID = Value.Ok;

                        // Определение события
                        BaseEventValue ev = (ID == Value.Error ? _RejectMsg : _GrantMsg);

                        // Отправка события
                        if (ev != null)
                        {
                            // Reached when this non-root tag has no children, is not being edited
                            // and its ID is not positive; a packet (0) is promoted to Ok first,
                            // and the reject or grant message is chosen by the final ID.
                            var evt = new HardwareEventMessage();
                            // AdditionalInfo is sent only on success; failed events carry an empty
                            // string.
                            evt.AdditionalInfo = (ID == Value.Error ? "" : AdditionalInfo);
                            evt.ObjectID = _ObjectID;
                            evt.ObjectTypeID = DeviceMap.DeviceMapType2ObjectType(_DeviceTypeID);
                            evt.StateValueID = ev;
                            evt.CompanyID = _CompanyID;
                            evt.CardNumber = _CardNumber;
                            evt.OriginID = OriginID;
                            evt.OriginTypeID = DeviceMap.DeviceMapType2ObjectType(OriginTypeID);
                            // Local UTC offset in minutes at the event's time, for example 180 for
                            // UTC+3 or -300 for UTC-5.
                            evt.TimeOffset = (short) TimeZoneInfo.Local.GetUtcOffset(evt.Time).TotalMinutes;
                            // ParentInfo is built as "type:id" pairs with numeric ObjectType
                            // values: controller first, then the object unless it is the
                            // controller, then the origin if its type is defined. For example,
                            // with controller 7 and reader 12 and no origin, the result is
                            // "{MercuryController}:7,{MercuryReader}:12".
                            evt.ParentInfo = $"{(int)ObjectType.MercuryController}:{_controller.ID}";
                            if (evt.ObjectTypeID != ObjectType.MercuryController)
                                evt.ParentInfo += $",{(int)evt.ObjectTypeID}:{evt.ObjectID}";
                            if (evt.OriginTypeID != ObjectType.Undefined)
                                evt.ParentInfo += $",{(int)evt.OriginTypeID}:{evt.OriginID}";

                            evt.Tenants = new List<int> { _controller.TenantID };
                            evt.HardwareTypeID = HardwareType.Mercury;

                            DebugLogger.Write(evt.ToString(), _controller.Scp);

                            // The event is sent while the tree lock is still held.
                            _communicator.SendEvent(evt);
                        }

                        // Clearing both messages means a second Collect on the same finished tag,
                        // before its parent removes it, sends no duplicate event.
                        RejectMsg = null;
                        GrantMsg = null;

                        if (ID == Value.Ok)
                        {
                            // Commit delegates run after the event is sent and are then dropped,
                            // so each runs once.
                            if (_commit != null)
                            {
                                _commit();
                                _commit = null;
                            }
                        }
                        else
                        {
                            // Reject delegates likewise run once, only when the tag ended in
                            // Error.
                            if (ID == Value.Error)
                            {
                                if (_reject != null)
                                {
                                    _reject();
                                    _reject = null;
                                }

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged but not rethrown, so the timer thread and callers of
                    // Check keep running; the rest of this Collect pass is skipped.
                    DebugLogger.Write(ex.StackTrace, _controller.Scp);
                    _logger.LogError(ex, "Tag.Collect unhandled expeption");
                }
            }
        }

        /// <summary>
        /// Обработчик тамера
        /// </summary>
        /// <param name="state"></param>
        private void OnTimer(object state)
        {
            // Takes the shared lock before Collect, which takes it again; this works because the
            // lock is reentrant.
            lock (_sync)
            {
                try
                {
                    Collect();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "CommandTag.OnTimer(): ");
                }
            }
        }

        public delegate void CommitDelegate();

        /// <summary>
        /// True only for a finished tag (Ok or Error) with no children left; waiting tags (positive
        /// ID) and packets (0) are kept.
        /// </summary>
        public static bool RemoveChecked(Tag tagValue)
        {
            if (tagValue.ID < 0 && tagValue.Count == 0)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Редактирование тега. Создается в теле using. Пока создан, тег находится в состоянии редактирования. Не будет отправлен ответ на предыдущую команду.
    /// </summary>
    class EditingTag : IDisposable
    {
        readonly Tag _tag;

        /// <summary>
        /// Marks the tag as being edited for the whole lifetime of the using block, so its
        /// completion is held back until Dispose.
        /// </summary>
        public EditingTag(Tag tag)
        {
            _tag = tag;
            _tag.StartEdit();
        }

        public void Dispose()
        {
            _Dispose(true);
        }

        ~EditingTag()
        {
            // Passes false, so the finalizer never calls StopEdit; only an explicit Dispose ends
            // the editing state.
            _Dispose(false);
        }

        private bool _isDisposed = false;

        private void _Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _tag.StopEdit();
                }
            }
            // Set on every path, so repeated Dispose calls invoke StopEdit at most once.
            _isDisposed = true;
        }
    }
}
