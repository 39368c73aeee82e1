/*
 * Shows the alarms that are currently active. It takes a list of flags through ReadValue and turns
 * each true flag into an AlarmsModel in the observable Value collection. Each alarm's text, IO and
 * level are read from the table named by AlarmList in DB\Alarm.sqlite under ProjectPath, so both
 * must be set before ReadValue receives a list. With an empty AlarmList every alarm gets a
 * generated placeholder instead. The other properties hold layout and appearance settings, grouped
 * by Category, and each setter calls the inherited Changed with its own name only when the
 * incoming value differs from the current one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObjectLibrary
{
    /// <summary>
    /// Логика взаимодействия для Alarms.xaml
    /// </summary>
    public partial class Alarms : ControlBase
    {
        /// <summary>
        /// Reassigned by every GenerateAlarm call and disposed by its using block, so no connection
        /// stays open between calls.
        /// </summary>
        private SQLiteConnection sQLiteConnection;

        /// <summary>
        /// Root folder of the project; GenerateAlarm combines it with DB\Alarm.sqlite, so it has to
        /// be set before a non-empty AlarmList is used.
        /// </summary>
        public string ProjectPath;


        /// <summary>
        /// Тип объекта
        /// </summary>
        [Category("Information")]
        public string Typ
        {
            get
            {
                return _Typ;
            }
            // Only the constructor assigns this, with the runtime class name, for example
            // "Alarms".
            private set
            {
                if (Typ != value)
                {
                    _Typ = value;
                    this.Changed("Typ");
                }
            }
        }
        private string _Typ;

        /// <summary>
        /// Ширина объектов
        /// </summary>
        [Category("Appearance")]
        public double ObjectWidth
        {
            get
            {
                return _ObjectWidth;
            }
            set
            {
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value;
                    this.Changed("ObjectWidth");
                }
            }
        }
        /// <summary>
        /// Together with _ObjectHeight this gives a default size of 30 by 30.
        /// </summary>
        private double _ObjectWidth = 30;
        /// <summary>
        /// Высота объектов
        /// </summary>
        [Category("Appearance")]
        public double ObjectHeight
        {
            get
            {
                return _ObjectHeight;
            }
            set
            {
                if (ObjectHeight != value)
                {
                    _ObjectHeight = value;
                    this.Changed("ObjectHeight");
                }
            }
        }
        private double _ObjectHeight = 30;
        /// <summary>
        /// Смещение объекта по горизонтали
        /// </summary>
        [Category("Appearance")]
        public double LeftShift
        {
            get
            {
                return _LeftShift;
            }
            set
            {
                if (LeftShift != value)
                {
                    _LeftShift = value;
                    this.Changed("LeftShift");
                }
            }
        }
        private double _LeftShift;

        /// <summary>
        /// Смещение объекта по вертикали
        /// </summary>
        [Category("Appearance")]
        public double TopShift
        {
            get
            {
                return _TopShift;
            }
            set
            {
                if (TopShift != value)
                {
                    _TopShift = value;
                    this.Changed("TopShift");
                }
            }
        }
        private double _TopShift;
        /// <summary>
        /// Порядок объекта на экране
        /// </summary>
        [Category("Appearance")]
        public int ZIndex
        {
            get
            {
                return _ZIndex;
            }
            set
            {
                if (ZIndex != value)
                {
                    _ZIndex = value;
                    this.Changed("ZIndex");
                }
            }
        }
        private int _ZIndex;


        /// <summary>
        /// Цвет фона объекта
        /// </summary>
        [Category("Appearance")]
        public Color BackColor
        {
            get
            {
                return this._BackColor;
            }
            set
            {
                if (this.BackColor != value)
                {
                    this._BackColor = value;
                    this.Changed("BackColor");
                }
            }
        }
        /// <summary>
        /// Opaque white by default.
        /// </summary>
        private Color _BackColor = Color.FromRgb(255, 255, 255);
        /// <summary>
        /// Угол поворота объекта против часовой стрелки
        /// </summary>
        [Category("Layout")]
        public int Rotation
        {
            get
            {
                return this._Rotation;
            }
            set
            {
                if (Rotation != value)
                {
                    // Out-of-range input is clamped, not wrapped: 400 is stored as 360 and -90 as
                    // 0. The guard compares the raw input, so with 360 stored, setting 400 still
                    // calls Changed although the stored value stays 360.
                    if (value > 360)
                        _Rotation = 360;
                    else if (value < 0)
                        _Rotation = 0;
                    else
                        _Rotation = value;

                    this.Changed("Rotation");
                }
            }
        }
        private int _Rotation = 0;

        /// <summary>
        /// Устройство
        /// </summary>
        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (this.Device != value)
                {
                    _Device = value;
                    this.Changed("Device");
                }
            }
        }
        /// <summary>
        /// Starts as a fresh Device instance rather than null.
        /// </summary>
        private Device _Device = new Device();
        /// <summary>
        /// Переменная со списком аварий на чтение
        /// </summary>
        [Category("Communication")]
        public string ReadVariable
        {
            get
            {
                return this._ReadVariable;
            }
            set
            {
                if (this.ReadVariable != value)
                {
                    this._ReadVariable = value;
                    this.Changed("ReadVariable");
                }
            }
        }

        /// <summary>
        /// Name of the variable that supplies the flag list; this class only stores it and reports
        /// the change.
        /// </summary>
        private string _ReadVariable = "";
        /// <summary>
        /// Список аварий
        /// </summary>
        [Category("Communication")]
        public string AlarmList
        {
            get
            {
                return this._AlarmList;
            }
            set
            {
                if (this.AlarmList != value)
                {
                    this._AlarmList = value;
                    this.Changed("AlarmList");
                }
            }
        }
        /// <summary>
        /// Table name inside Alarm.sqlite; while it is empty, GenerateAlarm skips the database and
        /// returns placeholders.
        /// </summary>
        private string _AlarmList = "";

        /// <summary>
        /// Значение переменной на чтение
        /// </summary>
        [Category("Communication")]
        [Browsable(false)]
        public object ReadValue
        {
            get
            {
                return this._ReadValue;
            }
            set
            {
                // For object this is a reference comparison: a new list with equal contents
                // rebuilds Value, while reassigning the same list instance after changing it in
                // place does nothing.
                if (this.ReadValue != value)
                {
                    this._ReadValue = value;

                    // Only a List<object> rebuilds the alarms; any other value is stored and
                    // reported without touching Value. Each element is cast to bool and its
                    // 1-based position becomes the alarm id: [false, true, true] clears Value and
                    // adds alarms 2 and 3.
                    if (ReadValue is List<object> list)
                    {
                        Value.Clear();
                        int index = 1;
                        foreach (object item in list)
                        {
                            if ((bool)item)
                            {
                                // Each true flag costs one GenerateAlarm call, which opens the
                                // database once per alarm when AlarmList is set.
                                Value.Add(GenerateAlarm(index));
                            }
                            index++;
                        }
                    }


                    this.Changed("ReadValue");
                }
            }
        }
        /// <summary>
        /// Starts as an empty string, so the first list assigned always differs by reference.
        /// </summary>
        private object _ReadValue = "";
        /// <summary>
        /// Активные аварии
        /// </summary>
        [Category("Communication")]
        [Browsable(false)]
        public ObservableCollection<AlarmsModel> Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                if (this.Value != value)
                {
                    this._Value = value;
                    this.Changed("Value");
                }
            }
        }
        /// <summary>
        /// The ReadValue setter clears and refills this same instance; only replacing the whole
        /// collection through the setter is reported as a change of Value.
        /// </summary>
        private ObservableCollection<AlarmsModel> _Value = new ObservableCollection<AlarmsModel>();

        public Alarms()
        {
            this.InitializeComponent();

            // XAML bindings resolve against this control's own properties.
            this.DataContext = this;

            this.Typ = this.GetType().Name;
        }



        /// <summary>
        /// Builds the alarm for a 1-based index. It starts with a placeholder (index 5 gives "Alarm
        /// number 5", empty IO, level Unknown) and replaces it with the database row whose id
        /// equals the index, if there is one.
        /// </summary>
        private AlarmsModel GenerateAlarm(int index)
        {
            AlarmsModel alarmsModel = new AlarmsModel
            {
                ID = index,
                Description = "Alarm number " + index,
                IO = "",
                AlarmLevel = AlarmsLevel.Unknown,

            };
            if (AlarmList != string.Empty)
            {

                string cs = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(ProjectPath, "DB\\Alarm.sqlite"));
                // A table name cannot be bound as a parameter, so it is wrapped in double quotes
                // with inner quotes doubled, the SQLite identifier quoting; the id itself is bound
                // as @id.
                string table = "\"" + AlarmList.Replace("\"", "\"\"") + "\"";
                using (sQLiteConnection = new SQLiteConnection(cs))
                {
                    try
                    {
                        sQLiteConnection.Open();
                        // Counts matching rows first, so a missing id keeps the placeholder.
                        SQLiteCommand command = new SQLiteCommand("select count(id) from " + table + " where id = @id", sQLiteConnection);
                        command.Parameters.AddWithValue("@id", index);
                        int count = Convert.ToInt32(command.ExecuteScalar());
                        if (count > 0)
                        {
                            command = new SQLiteCommand("select * from " + table + " where id = @id", sQLiteConnection);
                            command.Parameters.AddWithValue("@id", index);
                            using (SQLiteDataReader dr = command.ExecuteReader())
                            {
                                // If several rows share the id, each overwrites the model and the
                                // last one read wins. AlarmLevel is stored as an integer and cast
                                // straight to AlarmsLevel.
                                while (dr.Read())
                                {
                                    alarmsModel = new AlarmsModel
                                    {
                                        ID = Convert.ToInt32(dr["id"]),
                                        Description = (string)dr["Description"],
                                        IO = (string)dr["IO"],
                                        AlarmLevel = (AlarmsLevel)Convert.ToInt32(dr["AlarmLevel"]),

                                    };
                                }

                            }
                        }
                    }
                    finally
                    {
                        // Runs even when a query throws; the exception still reaches the ReadValue
                        // setter.
                        sQLiteConnection.Close();
                    }

                }
            }

            return alarmsModel;
        }
    }

}
