/*
 * Holds a cardholder type and three observable lists (exported fields, cards, tenants) that
 * serialize under short JSON keys. One shared handler sets HasChanges on any change to the current
 * lists, and replacing a whole list moves that handler onto the new list. Update copies another
 * instance's values into the existing lists, Clone builds a fresh instance from Update, and
 * CancelEdit restores from Original. Dispose detaches the handler from whichever lists are
 * current.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.ReportCommon.Models
{
	public class CardholderFieldSettings : BaseHardwareClass
	{
		private CardholderType cardholderType;
		private ObservableCollection<CardholderField> fields;
		private ObservableCollection<int> cards;
		private ObservableCollection<int> tenants;
		private bool isDisposed;

		public CardholderFieldSettings()
		{
			ID = int.MaxValue;
			this.cards = new ObservableCollection<int>();
			this.tenants = new ObservableCollection<int>();
			this.fields = new ObservableCollection<CardholderField>();

			// Set before the handlers attach, so a new instance starts unchanged until one of its
			// lists is edited.
			HasChanges = false;

			this.Cards.CollectionChanged += this.CollectionChanged;
			this.Tenants.CollectionChanged += this.CollectionChanged;
			this.ExportedFields.CollectionChanged += this.CollectionChanged;
		}

		private void CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			HasChanges = true;
		}

		[JsonProperty(PropertyName = "ct")]
		public CardholderType CardholderType
		{
			get => this.cardholderType;
			set => this.Set(ref this.cardholderType, value);
		}

		[JsonProperty(PropertyName = "f")]
		public ObservableCollection<CardholderField> ExportedFields
		{
			get => this.fields;

			set
			{
				// The handler leaves the old list first, so later edits to that list no longer
				// mark this object changed; the swap itself raises only PropertyChanged, not
				// HasChanges.
				this.fields.CollectionChanged -= this.CollectionChanged;
				this.fields = value;
				this.fields.CollectionChanged += this.CollectionChanged;

				this.RaisePropertyChanged(nameof(this.ExportedFields));
			}
		}

		[JsonProperty(PropertyName = "c")]
		public ObservableCollection<int> Cards
		{
			get => this.cards;

			set
			{
				this.cards.CollectionChanged -= this.CollectionChanged;
				this.cards = value;
				this.cards.CollectionChanged += this.CollectionChanged;

				this.RaisePropertyChanged(nameof(this.Cards));
			}
		}

		[JsonProperty(PropertyName = "t")]
		public ObservableCollection<int> Tenants
		{
			get => this.tenants;

			set
			{
				this.tenants.CollectionChanged -= this.CollectionChanged;
				this.tenants = value;
				this.tenants.CollectionChanged += this.CollectionChanged;

				this.RaisePropertyChanged(nameof(this.Tenants));
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing more; the finalizer path (disposing
			// false) only sets the flag.
			if (!this.isDisposed)
			{
				if (disposing)
				{
					this.Cards.CollectionChanged -= this.CollectionChanged;
					this.Tenants.CollectionChanged -= this.CollectionChanged;
					this.ExportedFields.CollectionChanged -= this.CollectionChanged;
				}
			}

			this.isDisposed = true;
		}

		~CardholderFieldSettings()
		{
			this.Dispose(false);
		}

		public override BaseClass Clone()
		{
			CardholderFieldSettings cardholderFieldSettings = new CardholderFieldSettings();
			// Update adds items one at a time, so the copy's handlers fire during the copy;
			// EndEdit is then run on the finished copy.
			cardholderFieldSettings.Update(this);
			cardholderFieldSettings.EndEdit();

			return cardholderFieldSettings;
		}

		public override void Update(BaseClass source)
		{
			if (source is CardholderFieldSettings cardholderFieldSettings)
			{
				this.CardholderType = cardholderFieldSettings.CardholderType;

				// Clear is skipped on an empty list, which avoids a needless change event. The
				// list objects are kept, so their subscriptions stay. For example, a target
				// holding 3 cards and a source holding 2 ends with the source's 2.
				if (this.ExportedFields.Count > 0)
				{
					this.ExportedFields.Clear();
				}

				foreach (var field in cardholderFieldSettings.ExportedFields)
				{
					this.ExportedFields.Add(field);
				}

				if (this.Cards.Count > 0)
				{
					this.Cards.Clear();
				}

				foreach (var card in cardholderFieldSettings.Cards)
				{
					this.Cards.Add(card);
				}

				if (this.Tenants.Count > 0)
				{
					this.Tenants.Clear();
				}

				foreach (var tenant in cardholderFieldSettings.Tenants)
				{
					this.Tenants.Add(tenant);
				}
			}

			// Runs for any source, so a source of another type updates only the base values.
			base.Update(source);
		}

		public override void CancelEdit()
		{
			if (this.Original != null)
			{
				this.Update(this.Original);
			}

			base.CancelEdit();
		}

		public override bool AskForSaving()
		{
			return false;
		}
	}
}
