/*
 * Wraps a device Person for the person lists. Every property except CardIndex and Person reads
 * from the wrapped Person each time it is called, so later changes to that object show without
 * building a new wrapper. Person must be non-null when those getters run. CardIndex is kept only
 * on the wrapper. Holiday builds its text again on each read.
 */
using System;
using System.Text;
using DoNetDrive.Protocol.Fingerprint.Data;

namespace DataMonitoring.Model
{
    /// <summary>
    /// A device person as the person lists hold it.
    /// </summary>
    public class Person_UI
    {
        public Person_UI(Person person)
        {
            Person = person;
        }

        public string CardIndex { get; set; }
        public Person Person { get; set; }
        public uint UserCode { get { return Person.UserCode; } }
        public ulong CardData { get { return Person.CardData; } }
        public string Password { get { return Person.Password; } }
        public DateTime Expiry { get { return Person.Expiry; } }
        public int TimeGroup { get { return Person.TimeGroup; } }
        public int OpenTimes { get { return Person.OpenTimes; } }
        public int CardStatus { get { return Person.CardStatus; } }
        public int Identity { get { return Person.Identity; } }

        /// <summary>
        /// The 32 holiday flags as '1' and '0', slot 1 first.
        /// </summary>
        public string Holiday
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int index = 1; index <= 32; index++)
                {
                    // Slots run 1 to 32, as GetHolidayValue expects. For example, flags set only
                    // at slots 1 and 3 give "101" followed by 29 zeros.
                    sb.Append(Person.GetHolidayValue(index) ? '1' : '0');
                }
                return sb.ToString();
            }
        }
    }
}
