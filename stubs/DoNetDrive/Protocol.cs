// Stand-in for the terminal SDK's protocol classes (DoNetDrive.Protocol.*), written from the calls
// that DataMonitoring makes. Each command reads or changes the state of the terminal stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using DoNetDrive.Core;
using DoNetDrive.Core.Command;
using DoNetDrive.Protocol.Door.Door8800.Transaction;
using DoNetDrive.Protocol.Fingerprint.Data.Transaction;
using DoNetDrive.Protocol.Transaction;

namespace DoNetDrive.Protocol.Transaction
{
    public abstract class AbstractTransaction
    {
        public int SerialNumber { get; internal set; }
        public DateTime TransactionDate { get; internal set; }
        public TransactionType TransactionType { get; internal set; }
    }
}

namespace DoNetDrive.Protocol.Fingerprint.Data.Transaction
{
    public enum TransactionType
    {
        CARD,
        FP_NORMAL_STATUS,
        BODY_TEMPERATURE_STATUS
    }

    /// <summary>A card or fingerprint record; Photo is "1" when the terminal holds its record photo.</summary>
    public class CardTransaction : AbstractTransaction
    {
        public uint UserCode { get; internal set; }
        public string Photo { get; internal set; }
    }

    public class BodyTemperatureTransaction : AbstractTransaction
    {
        /// <summary>Tenths of a degree.</summary>
        public int BodyTemperature { get; internal set; }
    }
}

namespace DoNetDrive.Protocol.Fingerprint.Data
{
    public class Person
    {
        private readonly bool[] holidays = new bool[32];

        public uint UserCode { get; set; }
        public ulong CardData { get; set; }
        public string PName { get; set; }
        public string PCode { get; set; }
        public string Dept { get; set; }
        public string Password { get; set; }
        public DateTime Expiry { get; set; }
        public int TimeGroup { get; set; }
        public int OpenTimes { get; set; }
        public int CardStatus { get; set; }
        public int CardType { get; set; }
        public int Identity { get; set; }

        /// <summary>Holiday slots are numbered from 1 to 32.</summary>
        public void SetHolidayValue(int index, bool value)
        {
            holidays[index - 1] = value;
        }

        public bool GetHolidayValue(int index)
        {
            return holidays[index - 1];
        }
    }
}

namespace DoNetDrive.Protocol.Fingerprint.Person
{
    using DevicePerson = DoNetDrive.Protocol.Fingerprint.Data.Person;

    public class AddPerson_Parameter
    {
        public AddPerson_Parameter(List<DevicePerson> personList)
        {
            PersonList = personList;
        }

        internal List<DevicePerson> PersonList { get; }
    }

    /// <summary>Stores the persons; a terminal numbers users from 1, so user code 0 is refused.</summary>
    public class AddPerson : AbstractCommand
    {
        private readonly AddPerson_Parameter parameter;

        public AddPerson(INCommandDetail detail, AddPerson_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            WritePerson_Result result = new WritePerson_Result();
            foreach (DevicePerson person in parameter.PersonList)
            {
                if (person.UserCode == 0)
                    result.PersonList.Add(person.UserCode);
                else
                    terminal.Persons[person.UserCode] = person;
            }
            result.FailTotal = result.PersonList.Count;
            return result;
        }
    }

    public class WritePerson_Result
    {
        public int FailTotal { get; internal set; }
        /// <summary>The user codes the terminal refused.</summary>
        public List<uint> PersonList { get; } = new List<uint>();
    }

    public class ReadPersonDataBase : AbstractCommand
    {
        public ReadPersonDataBase(INCommandDetail detail) : base(detail)
        {
        }

        internal override object Run(Terminal terminal)
        {
            return new ReadPersonDataBase_Result { DataBaseSize = terminal.Persons.Count, PersonList = terminal.Persons.Values.ToList() };
        }
    }

    public class ReadPersonDataBase_Result
    {
        public int DataBaseSize { get; internal set; }
        public List<DevicePerson> PersonList { get; internal set; }
    }
}

namespace DoNetDrive.Protocol.Door.Door8800.Transaction
{
    /// <summary>The transaction databases: card 1, door sensor 2, system 3, body temperature 4.</summary>
    public enum e_TransactionDatabaseType
    {
        OnCardTransaction = 1,
        OnDoorSensorTransaction = 2,
        OnSystemTransaction = 3,
        OnBodyTemperatureTransaction = 4
    }

    public class ReadTransactionDatabase_Result
    {
        public List<AbstractTransaction> TransactionList { get; internal set; }
    }

    public class ReadTransactionDatabaseByIndex_Result
    {
        public List<AbstractTransaction> TransactionList { get; internal set; }
    }
}

namespace DoNetDrive.Protocol.Fingerprint.Transaction
{
    public enum TransactionDatabaseType
    {
        BODY_TEMPERATURE = 4
    }

    public class ReadTransactionDatabase_Parameter
    {
        public ReadTransactionDatabase_Parameter(int databaseType, int quantity)
        {
            DatabaseType = databaseType;
            Quantity = quantity;
        }

        internal int DatabaseType { get; }
        internal int Quantity { get; }
        /// <summary>Records per packet on the wire; the in-process terminal answers in one piece.</summary>
        public int PacketSize { get; set; }
    }

    /// <summary>Reads the records of one database, all of them when the quantity is 0.</summary>
    public class ReadTransactionDatabase : AbstractCommand
    {
        private readonly ReadTransactionDatabase_Parameter parameter;

        public ReadTransactionDatabase(INCommandDetail detail, ReadTransactionDatabase_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            IEnumerable<AbstractTransaction> records = terminal.Database(parameter.DatabaseType);
            if (parameter.Quantity > 0)
                records = records.Take(parameter.Quantity);
            return new ReadTransactionDatabase_Result { TransactionList = records.ToList() };
        }
    }

    public class ReadTransactionDatabaseByIndex_Parameter
    {
        public ReadTransactionDatabaseByIndex_Parameter(int databaseType, int serialNumber, int quantity)
        {
            DatabaseType = databaseType;
            SerialNumber = serialNumber;
            Quantity = quantity;
        }

        internal int DatabaseType { get; }
        internal int SerialNumber { get; }
        internal int Quantity { get; }
    }

    /// <summary>Reads that many records of one database, from a serial number on.</summary>
    public class ReadTransactionDatabaseByIndex : AbstractCommand
    {
        private readonly ReadTransactionDatabaseByIndex_Parameter parameter;

        public ReadTransactionDatabaseByIndex(INCommandDetail detail, ReadTransactionDatabaseByIndex_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            return new ReadTransactionDatabaseByIndex_Result
            {
                TransactionList = terminal.Database(parameter.DatabaseType)
                    .Where(record => record.SerialNumber >= parameter.SerialNumber)
                    .OrderBy(record => record.SerialNumber)
                    .Take(parameter.Quantity).ToList()
            };
        }
    }
}

namespace DoNetDrive.Protocol.Fingerprint.AdditionalData
{
    public class ReadFile_Parameter
    {
        /// <summary>A terminal here holds one file of a type per number, so the file index is not needed.</summary>
        public ReadFile_Parameter(int number, int type, int index)
        {
            Number = number;
            Type = type;
        }

        internal int Number { get; }
        internal int Type { get; }
    }

    public class ReadFile : AbstractCommand
    {
        private readonly ReadFile_Parameter parameter;

        public ReadFile(INCommandDetail detail, ReadFile_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            byte[] datas;
            bool found = terminal.Files.TryGetValue(Tuple.Create(parameter.Number, parameter.Type), out datas);
            return new ReadFeatureCode_Result { Result = found, Datas = datas, FileHandle = parameter.Number };
        }
    }

    public class ReadFeatureCode_Result
    {
        /// <summary>False when the terminal holds no such file.</summary>
        public bool Result { get; internal set; }
        public byte[] Datas { get; internal set; }
        public int FileHandle { get; internal set; }
    }

    public class WriteFeatureCode_Parameter
    {
        /// <summary>A terminal here holds one file of a type per number, so the file index is not needed.</summary>
        public WriteFeatureCode_Parameter(int number, int type, int index, byte[] datas)
        {
            Number = number;
            Type = type;
            Datas = datas;
        }

        internal int Number { get; }
        internal int Type { get; }
        internal byte[] Datas { get; }
    }

    public class WriteFeatureCode : AbstractCommand
    {
        private readonly WriteFeatureCode_Parameter parameter;

        public WriteFeatureCode(INCommandDetail detail, WriteFeatureCode_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            terminal.Files[Tuple.Create(parameter.Number, parameter.Type)] = parameter.Datas;
            return new WriteFeatureCode_Result { Success = true };
        }
    }

    public class WriteFeatureCode_Result
    {
        public bool Success { get; internal set; }
    }
}

namespace DoNetDrive.Protocol.Door.Door8800.Time
{
    public class ReadTime : AbstractCommand
    {
        public ReadTime(INCommandDetail detail) : base(detail)
        {
        }

        internal override object Run(Terminal terminal)
        {
            return new ReadTime_Result { DateTime = terminal.Now };
        }
    }

    public class ReadTime_Result
    {
        public DateTime DateTime { get; internal set; }
    }

    /// <summary>Sets the terminal's clock to the PC's time.</summary>
    public class WriteTime : AbstractCommand
    {
        public WriteTime(INCommandDetail detail) : base(detail)
        {
        }

        internal override object Run(Terminal terminal)
        {
            terminal.ClockOffset = TimeSpan.Zero;
            return null;
        }
    }

    public class WriteCustomTime_Parameter
    {
        public WriteCustomTime_Parameter(DateTime time)
        {
            Time = time;
        }

        internal DateTime Time { get; }
    }

    public class WriteCustomTime : AbstractCommand
    {
        private readonly WriteCustomTime_Parameter parameter;

        public WriteCustomTime(INCommandDetail detail, WriteCustomTime_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            terminal.ClockOffset = parameter.Time - DateTime.Now;
            return null;
        }
    }
}

namespace DoNetDrive.Protocol.Fingerprint.SystemParameter
{
    /// <summary>Reads the temperature format: 0 disabled, 1 Celsius, 2 Fahrenheit.</summary>
    public class ReadFaceBodyTemperaturePar : AbstractCommand
    {
        public ReadFaceBodyTemperaturePar(INCommandDetail detail) : base(detail)
        {
        }

        internal override object Run(Terminal terminal)
        {
            return new ReadFaceBodyTemperaturePar_Result { TemperatureFormat = terminal.TemperatureFormat };
        }
    }

    public class ReadFaceBodyTemperaturePar_Result
    {
        public int TemperatureFormat { get; internal set; }
    }

    public class WriteFaceBodyTemperaturePar_Parameter
    {
        public WriteFaceBodyTemperaturePar_Parameter(int temperatureFormat)
        {
            TemperatureFormat = temperatureFormat;
        }

        internal int TemperatureFormat { get; }
    }

    public class WriteFaceBodyTemperaturePar : AbstractCommand
    {
        private readonly WriteFaceBodyTemperaturePar_Parameter parameter;

        public WriteFaceBodyTemperaturePar(INCommandDetail detail, WriteFaceBodyTemperaturePar_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            terminal.TemperatureFormat = parameter.TemperatureFormat;
            return null;
        }
    }

    public class ReadFaceBodyTemperatureAlarmPar : AbstractCommand
    {
        public ReadFaceBodyTemperatureAlarmPar(INCommandDetail detail) : base(detail)
        {
        }

        internal override object Run(Terminal terminal)
        {
            return new ReadFaceBodyTemperatureAlarmPar_Result { AlarmValue = terminal.AlarmValue };
        }
    }

    public class ReadFaceBodyTemperatureAlarmPar_Result
    {
        public double AlarmValue { get; internal set; }
    }
}

namespace DoNetDrive.Protocol.Door.Door8800.SystemParameter.TCPSetting
{
    /// <summary>Where the terminal sends its records: the server's address and port.</summary>
    public class TCPDetail
    {
        public string mServerIP;
        public int mServerPort;
        public string mServerAddr;
        public int mTCPPort;
    }

    public class WriteTCPSetting_Parameter
    {
        public WriteTCPSetting_Parameter(TCPDetail detail)
        {
            Detail = detail;
        }

        internal TCPDetail Detail { get; }
    }

    public class WriteTCPSetting : AbstractCommand
    {
        private readonly WriteTCPSetting_Parameter parameter;

        public WriteTCPSetting(INCommandDetail detail, WriteTCPSetting_Parameter parameter) : base(detail)
        {
            this.parameter = parameter;
        }

        internal override object Run(Terminal terminal)
        {
            terminal.TCPSetting = parameter.Detail;
            return null;
        }
    }
}
