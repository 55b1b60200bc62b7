/*
 * Links a cardholder to a tenant. Both IDs together form the key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderTenant
    {
        [Key]
        public Int32 CardholderID { get; set; }
        [Key]
        public Int32 TenantID { get; set; }
    }
}
