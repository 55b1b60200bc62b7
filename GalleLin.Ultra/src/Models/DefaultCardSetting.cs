/*
 * Default card expiration settings; the constructor sets the period flag true, a period of 730,
 * and a date 730 days after the local date at construction time.
 */
using System;

namespace GalleLin.Ultra.Models
{
    public class DefaultCardSetting
    {
        public DefaultCardSetting()
        {
            DefaultCardExpirationIsPeriod = true;
            DefaultCardExpirationPeriod = 730; // 2 years
            DefaultCardExpirationDate = DateTime.Today.AddDays(730); 
        }

        public bool DefaultCardExpirationIsPeriod { get; set; }
        public short DefaultCardExpirationPeriod { get; set; }
        public DateTime DefaultCardExpirationDate { get; set; }
    }
}
