/*
 * Defines a visitor request together with a status enum that covers pending, approved, canceled
 * and several failure outcomes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRIVEX.APIMobile
{
    public enum VisitorCreateRequestStatus
    {
        Pending,
        Approved,
        Canceled,
        NoDoorFound,
        CreateVisitorNotConfigured,
        CardNotFound,
        CardNotActive,
        LicenseLimitation
    }

    public class VisitorCreateRequest
    {
        public int ID { get; set; }
        public VisitorCreateRequestStatus Status { get; set; }
        /// <summary>
        /// Each timestamp defaults to UtcNow when the object is built, names default to empty
        /// strings and Doors to an empty sequence, so none of these start out null.
        /// </summary>
        public DateTime Updated { get; set; } = DateTime.UtcNow;
        public DateTime From { get; set; } = DateTime.UtcNow;
        public DateTime To { get; set; } = DateTime.UtcNow;
        public string FirstName { get; set; } = String.Empty;
        public string LastName { get; set; } = String.Empty;

        public IEnumerable<DoorCore> Doors { get; set; } = Enumerable.Empty<DoorCore>();
    }
}
