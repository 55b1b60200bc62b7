/*
 * Links a system column to a user column for cardholder import or export, with the card, tenant
 * and access-level position it applies to.
 */
namespace GalleLin.ServerCommon.Models
{
    public class CardholderFieldMap
    {
        public int Card { get; set; }
        public int SystemColumnID { get; set; }
        public string? SystemColumnName { get; set; }

        public int SystemTenantID { get; set; }

        public int UserColumnID { get; set; }
        public string? UserColumnName { get; set; }
        /// <summary>
        /// Returns the system column name, which can be null.
        /// </summary>
        public override string ToString()
        {
            return SystemColumnName;
        }

        public int AccessLevelPosition { get; set; }

        /// <summary>
        /// Copies all seven properties into a new instance, so a mapping can be changed without
        /// affecting the original.
        /// </summary>
        public CardholderFieldMap Clone() => new CardholderFieldMap()
        {
            AccessLevelPosition = this.AccessLevelPosition,
            SystemColumnID = this.SystemColumnID,
            SystemColumnName = this.SystemColumnName,
            SystemTenantID = this.SystemTenantID,
            UserColumnID = this.UserColumnID,
            UserColumnName = this.UserColumnName,
            Card = this.Card,
        };
    }
}
