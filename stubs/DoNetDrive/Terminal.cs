// Stand-in for a face/fingerprint terminal: its state is read once per run from <SN>.xml in the
// folder named by DEVICE_STANDIN_DIR (default: Devices beside the program) and then kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DoNetDrive.Protocol.Door.Door8800.SystemParameter.TCPSetting;
using DoNetDrive.Protocol.Door.Door8800.Transaction;
using DoNetDrive.Protocol.Fingerprint.Data;
using DoNetDrive.Protocol.Fingerprint.Data.Transaction;
using DoNetDrive.Protocol.Fingerprint.Transaction;
using DoNetDrive.Protocol.Transaction;

namespace DoNetDrive.Core
{
    internal class Terminal
    {
        private static readonly Dictionary<string, Terminal> loaded = new Dictionary<string, Terminal>();

        internal Dictionary<uint, Person> Persons = new Dictionary<uint, Person>();
        /// <summary>Records by transaction database type: card 1, door sensor 2, system 3, body temperature 4.</summary>
        internal Dictionary<int, List<AbstractTransaction>> Records = new Dictionary<int, List<AbstractTransaction>>();
        /// <summary>Stored files by number and type.</summary>
        internal Dictionary<Tuple<int, int>, byte[]> Files = new Dictionary<Tuple<int, int>, byte[]>();
        internal TimeSpan ClockOffset;
        internal int TemperatureFormat;
        internal double AlarmValue;
        internal TCPDetail TCPSetting;

        internal DateTime Now
        {
            get { return DateTime.Now + ClockOffset; }
        }

        internal List<AbstractTransaction> Database(int type)
        {
            List<AbstractTransaction> records;
            if (!Records.TryGetValue(type, out records))
                Records[type] = records = new List<AbstractTransaction>();
            return records;
        }

        /// <summary>The terminal with this serial number, or null when no file describes it.</summary>
        internal static Terminal Find(string sn)
        {
            lock (loaded)
            {
                Terminal terminal;
                if (loaded.TryGetValue(sn, out terminal))
                    return terminal;
                string folder = Environment.GetEnvironmentVariable("DEVICE_STANDIN_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devices");
                string file = Path.Combine(folder, sn + ".xml");
                if (!File.Exists(file))
                    return null;
                return loaded[sn] = Load(XElement.Load(file));
            }
        }

        private static Terminal Load(XElement root)
        {
            Terminal terminal = new Terminal();
            terminal.ClockOffset = TimeSpan.Parse((string)root.Attribute("Clock") ?? "0");
            terminal.TemperatureFormat = (int?)root.Attribute("TemperatureFormat") ?? 0;
            terminal.AlarmValue = (double?)root.Attribute("AlarmValue") ?? 0;
            foreach (XElement file in root.Elements("File"))
                terminal.Files[Tuple.Create((int)file.Attribute("Number"), (int)file.Attribute("Type"))] = Convert.FromBase64String(file.Value.Trim());
            foreach (XElement p in root.Elements("Person"))
            {
                Person person = new Person
                {
                    UserCode = (uint)p.Attribute("UserCode"),
                    CardData = (ulong)p.Attribute("CardData"),
                    PName = (string)p.Attribute("Name"),
                    PCode = (string)p.Attribute("Code"),
                    Dept = (string)p.Attribute("Dept"),
                    Password = (string)p.Attribute("Password"),
                    Expiry = (DateTime)p.Attribute("Expiry"),
                    TimeGroup = (int)p.Attribute("TimeGroup"),
                    OpenTimes = (int)p.Attribute("OpenTimes"),
                    CardStatus = (int)p.Attribute("CardStatus"),
                    Identity = (int)p.Attribute("Identity"),
                };
                string holidays = (string)p.Attribute("Holidays") ?? "";
                for (int index = 0; index < holidays.Length; index++)
                    person.SetHolidayValue(index + 1, holidays[index] == '1');
                terminal.Persons[person.UserCode] = person;
            }
            foreach (XElement r in root.Elements("Card"))
            {
                int serial = (int)r.Attribute("Serial");
                terminal.Database((int)e_TransactionDatabaseType.OnCardTransaction).Add(new CardTransaction
                {
                    SerialNumber = serial,
                    TransactionDate = (DateTime)r.Attribute("Date"),
                    TransactionType = (TransactionType)Enum.Parse(typeof(TransactionType), (string)r.Attribute("Type")),
                    UserCode = (uint)r.Attribute("UserCode"),
                    Photo = terminal.Files.ContainsKey(Tuple.Create(serial, 3)) ? "1" : "0",
                });
            }
            foreach (XElement r in root.Elements("Temperature"))
            {
                terminal.Database((int)TransactionDatabaseType.BODY_TEMPERATURE).Add(new BodyTemperatureTransaction
                {
                    SerialNumber = (int)r.Attribute("Serial"),
                    TransactionDate = (DateTime)r.Attribute("Date"),
                    TransactionType = TransactionType.BODY_TEMPERATURE_STATUS,
                    BodyTemperature = (int)r.Attribute("Value"),
                });
            }
            return terminal;
        }
    }
}
