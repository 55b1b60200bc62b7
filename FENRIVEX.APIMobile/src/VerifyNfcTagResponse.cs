/*
 * Describes a tag record with its ID, an optional company, the company and dealer names, an
 * activation flag and its creation time.
 */
using System;

namespace FENRIVEX.APIMobile
{
    public class VerifyNfcTagResponse
    {
        public int ID { get; set; }
        public int? CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string DealerName { get; set; }
        public bool Activated { get; set; }
        public DateTime DateCreated { get; set; }
    }
}
