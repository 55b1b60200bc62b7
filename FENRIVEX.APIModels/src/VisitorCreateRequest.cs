/*
 * Visitor request whose defaults avoid nulls: empty names, an empty door list and a window set at
 * creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRIVEX.APIModels
{
    public class VisitorCreateRequest
    {
        public string CompanyToken { get; set; }
        public int RequestID { get; set; }
        public int CardholderID { get; set; }
        public int CardID { get; set; }
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        /// <summary>
        /// From and To each read DateTime.UtcNow separately, so unset values give a near-zero UTC
        /// window.
        /// </summary>
        public DateTime From { get; set; } = DateTime.UtcNow;
        public DateTime To { get; set; } = DateTime.UtcNow;
        public IEnumerable<Door> Doors { get; set; } = Enumerable.Empty<Door>();
    }
}
