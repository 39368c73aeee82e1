/*
 * Shows one line of alarm text for a list of boolean inputs, with appearance, layout and
 * communication settings exposed as notifying properties grouped by Category attributes. Whenever
 * ReadValue receives a List<object>, its setter compares the new list against the previous
 * snapshot kept in Value, picks an alarm number, asks GenerateAlarm for that alarm and puts its
 * Description into Text. GenerateAlarm builds a default numbered alarm and, when AlarmList names a
 * table, replaces it with the matching row from Alarm.sqlite under ProjectPath. ProjectPath must
 * therefore be set before the first list arrives whenever AlarmList is not empty.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;
using System.ComponentModel;
using System.Linq;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data.SQLite;

namespace ObjectLibrary
{
    /// <summary>
    /// Interaction logic for AlarmHeader.xaml
    /// </summary>
    public partial class AlarmHeader : ControlBase
    {
        /// <summary>
        /// Reassigned on every database lookup in GenerateAlarm; it holds an open connection only
        /// while that method's using block runs.
        /// </summary>
        SQLiteConnection sQLiteConnection;
        /// <summary>
        /// Folder that GenerateAlarm combines with DB\Alarm.sqlite to find the alarm database; it
        /// is read only when AlarmList is not empty.
        /// </summary>
        public string ProjectPath;
        #region Información
        private string _Typ = "";
        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            // Only the constructor assigns this, with the runtime type name, so a subclass would
            // report its own name.
            private set
            {
                // Every setter in this class has the same shape: it compares with the current
                // value and raises Changed only when the value differs, so assigning the same
                // value again notifies nothing.
                if (Typ != value)
                {
                    _Typ = value; Changed("Typ");
                }
            }
        }
        #endregion

        #region Apariencia
        private double _ObjectWidth = 800.0;
        [Category("Appearance")]
        public double ObjectWidth
        {
            get { return _ObjectWidth; }
            set
            {
                if (ObjectWidth != value)
                {
                    _ObjectWidth = value; Changed("ObjectWidth");
                }
            }
        }
        private double _ObjectHeight = 50.0;
        [Category("Appearance")]
        public double ObjectHeight
        {
            get { return _ObjectHeight; }
            set
            {
                if (ObjectHeight != value)
                {
                    _ObjectHeight = value; Changed("ObjectHeight");
                }
            }
        }
        private double _LeftShift = 10.0;
        [Category("Appearance")]
        public double LeftShift
        {
            get { return _LeftShift; }
            set
            {
                if (LeftShift != value)
                {
                    _LeftShift = value; Changed("LeftShift");
                }
            }
        }
        private double _TopShift = 5.0;
        [Category("Appearance")]
        public double TopShift
        {
            get { return _TopShift; }
            set
            {
                if (TopShift != value)
                {
                    _TopShift = value; Changed("TopShift");
                }
            }
        }
        private int _ZIndex = 0;
        [Category("Appearance")]
        public int ZIndex
        {
            get { return _ZIndex; }
            set
            {
                if (ZIndex != value)
                {
                    _ZIndex = value; Changed("ZIndex");
                }
            }
        }
        private System.Windows.Media.Color _BackColor = System.Windows.Media.Color.FromRgb(255, 255, 255);
        [Category("Appearance")]
        public System.Windows.Media.Color BackColor
        {
            get { return _BackColor; }
            set
            {
                if (BackColor != value)
                {
                    _BackColor = value; Changed("BackColor");
                }
            }
        }
        private System.Windows.Media.Color _Border_Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
        [Category("Appearance")]
        public System.Windows.Media.Color Border_Color
        {
            get { return _Border_Color; }
            set
            {
                if (Border_Color != value)
                {
                    _Border_Color = value; Changed("Border_Color");
                }
            }
        }
        private int _Border_Thickness = 1;
        [Category("Appearance")]
        public int Border_Thickness
        {
            get { return _Border_Thickness; }
            set
            {
                if (Border_Thickness != value)
                {
                    _Border_Thickness = value; Changed("Border_Thickness");
                }
            }
        }
        #endregion

        #region Diseño
        private System.Windows.HorizontalAlignment _Horizontal = System.Windows.HorizontalAlignment.Right;
        [Category("Layout")]
        public System.Windows.HorizontalAlignment Horizontal
        {
            get { return _Horizontal; }
            set
            {
                if (Horizontal != value)
                {
                    _Horizontal = value; Changed("Horizontal");
                }
            }
        }
        private System.Windows.VerticalAlignment _Vertical = System.Windows.VerticalAlignment.Center;
        [Category("Layout")]
        public System.Windows.VerticalAlignment Vertical
        {
            get { return _Vertical; }
            set
            {
                if (Vertical != value)
                {
                    _Vertical = value; Changed("Vertical");
                }
            }
        }
        private string _Text = "";
        [Category("Layout")]
        public string Text
        {
            get { return _Text; }
            set
            {
                if (Text != value)
                {
                    _Text = value; Changed("Text");
                }
            }
        }
        private System.Windows.Media.Color _ForeColor = System.Windows.Media.Color.FromRgb(0, 0, 0);
        [Category("Appearance")]
        public System.Windows.Media.Color ForeColor
        {
            get { return _ForeColor; }
            set
            {
                if (ForeColor != value)
                {
                    _ForeColor = value; Changed("ForeColor");
                }
            }
        }
        private System.Windows.Media.FontFamily _Font_Family = new System.Windows.Media.FontFamily("Segoe UI");
        [Category("Appearance")]
        public System.Windows.Media.FontFamily Font_Family
        {
            get { return _Font_Family; }
            set
            {
                if (Font_Family != value)
                {
                    _Font_Family = value; Changed("Font_Family");
                }
            }
        }
        private double _Font_Size = 12.0;
        [Category("Appearance")]
        public double Font_Size
        {
            get { return _Font_Size; }
            set
            {
                if (Font_Size != value)
                {
                    _Font_Size = value; Changed("Font_Size");
                }
            }
        }
        private System.Windows.FontStyle _Font_Style = new System.Windows.FontStyle();
        [Category("Appearance")]
        public System.Windows.FontStyle Font_Style
        {
            get { return _Font_Style; }
            set
            {
                if (Font_Style != value)
                {
                    _Font_Style = value; Changed("Font_Style");
                }
            }
        }
        private System.Windows.FontWeight _Font_Weight = new System.Windows.FontWeight();
        [Category("Appearance")]
        public System.Windows.FontWeight Font_Weight
        {
            get { return _Font_Weight; }
            set
            {
                if (Font_Weight != value)
                {
                    _Font_Weight = value; Changed("Font_Weight");
                }
            }
        }
        #endregion

        #region Comunicación
        private Device _Device = new Device();
        [Category("Communication")]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (Device != value)
                {
                    _Device = value; Changed("Device");
                }
            }
        }
        /// <summary>
        /// Name of the table in Alarm.sqlite that holds the alarm rows; an empty name makes
        /// GenerateAlarm return only the numbered default alarm.
        /// </summary>
        private string _AlarmList = "";
        [Category("Communication")]
        public string AlarmList
        {
            get { return _AlarmList; }
            set
            {
                if (AlarmList != value)
                {
                    _AlarmList = value; Changed("AlarmList");
                }
            }
        }
        /// <summary>
        /// Stored and announced only; nothing in this class reads it.
        /// </summary>
        private string _ReadVariable = "";
        [Category("Communication")]
        public string ReadVariable
        {
            get { return _ReadVariable; }
            set
            {
                if (ReadVariable != value)
                {
                    _ReadVariable = value; Changed("ReadVariable");
                }
            }
        }
        /// <summary>
        /// Starts as an empty string, so the first list assigned always differs. The comparison is
        /// by reference, so a new list instance always runs the alarm logic, while assigning the
        /// same list object again, even with changed contents, does nothing.
        /// </summary>
        private object _ReadValue = "";
        [Category("Communication"), Browsable(false)]
        public object ReadValue
        {
            get { return _ReadValue; }
            set
            {
                if (ReadValue != value)
                {
                    _ReadValue = value;

                    // Values that are not a List<object> are only stored and announced; Text and
                    // Value stay as they were.
                    if (ReadValue is List<object>)
                    {
                        List<object> ValorPLC = (List<object>)ReadValue;

                        // No snapshot yet, so this is the first list and any active element is
                        // shown directly. Example: [false, true, false] has its true at position
                        // 1, giving alarm number 2, and Text becomes that alarm's description; an
                        // all-false list clears Text.
                        if (Value == null)
                        {
                            // Only a boxed bool true counts here; x.Equals(true) is false for 1 or
                            // the string "True".
                            if (ValorPLC.Where(x => x.Equals(true)).Count() > 0)
                                Text = GenerateAlarm(ValorPLC.IndexOf(ValorPLC.Where(x => x.Equals(true)).Last()) + 1).Description;
                            else
                                Text = "";
                        }
                        else
                        {
                            // With a snapshot present, a list with no true element clears Text
                            // whatever changed.
                            if (ValorPLC.Where(x => x.Equals(true)).Count() == 0)
                            {
                                Text = "";
                            }
                            else
                            {
                                // Shows the first position whose boolean value differs from the
                                // snapshot, whether it switched on or off. Example: previous
                                // [true, false], new [true, true] differs at i = 1, so alarm 2 is
                                // shown. If no position changed, Text keeps its old value. Value
                                // is indexed with the same i, so the snapshot must be at least as
                                // long as the new list.
                                for (int i = 0; i < ValorPLC.Count; i++)
                                {
                                    if (Convert.ToBoolean(Value[i]) != Convert.ToBoolean(ValorPLC[i]))
                                    {
                                        Text = GenerateAlarm(i + 1).Description;
                                        break;
                                    }
                                }
                            }
                        }
                        // Saves the list as the snapshot for the next read; it must come after the
                        // loop so the loop compares against the previous read.
                        Value = ValorPLC;
                    }

                    Changed("ReadValue");
                }
            }
        }
        /// <summary>
        /// Previous list snapshot; null until the first list arrives, which selects the first-read
        /// branch in ReadValue. Setting it back to null restores that branch.
        /// </summary>
        private List<object> _Value = null;
        [Category("Communication"), Browsable(false)]
        public List<object> Value
        {
            get { return _Value; }
            set
            {
                if (Value != value)
                {
                    _Value = value; Changed("Value");
                }
            }
        }
        #endregion

        /// <summary>
        /// Makes the control its own DataContext so XAML bindings resolve against these properties,
        /// and records the runtime type name in Typ.
        /// </summary>
        public AlarmHeader()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Typ = this.GetType().Name;

            this.SnapsToDevicePixels = false;
        }

        /// <summary>
        /// Returns alarm number index, which ReadValue passes as position + 1. Without a table the
        /// default model is returned: index 3 gives ID 3, Description "Alarm number 3" and level
        /// Unknown. With a table, a new connection is opened for every call.
        /// </summary>
        private AlarmsModel GenerateAlarm(int index)
        {
            AlarmsModel Alarm = new AlarmsModel()
            {
                ID = index,
                Description = "Alarm number " + index,
                IO = "",
                AlarmLevel = AlarmsLevel.Unknown
            };

            if (AlarmList != string.Empty)
            {
                string strConn = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", System.IO.Path.Combine(ProjectPath, @"DB\Alarm.sqlite"));
                using (sQLiteConnection = new SQLiteConnection(strConn))
                {
                    sQLiteConnection.Open();

                    // A table name cannot be a query parameter, so it is wrapped in double quotes
                    // with any embedded double quote doubled, as SQL identifier quoting requires;
                    // the id is passed as a parameter.
                    string table = "\"" + AlarmList.Replace("\"", "\"\"") + "\"";
                    SQLiteCommand sQLiteCommand = new SQLiteCommand(String.Format("select count(id) from {0} where id = @id", table), sQLiteConnection);
                    sQLiteCommand.Parameters.AddWithValue("@id", index);
                    int count = Convert.ToInt32(sQLiteCommand.ExecuteScalar());

                    // The count check skips the second query when no row has this id, leaving the
                    // default model in place.
                    if (count > 0)
                    {
                        sQLiteCommand = new SQLiteCommand(String.Format("select * from {0} where id = @id", table), sQLiteConnection);
                        sQLiteCommand.Parameters.AddWithValue("@id", index);
                        using (SQLiteDataReader reader = sQLiteCommand.ExecuteReader())
                        {
                            // If several rows share the id, the last one read replaces the others.
                            while (reader.Read())
                            {
                                // Description and IO are cast straight to string, so those columns
                                // must hold text; AlarmLevel is read as an integer and cast to
                                // AlarmsLevel.
                                Alarm = new AlarmsModel()
                                {
                                    ID = Convert.ToInt32(reader["id"]),
                                    Description = (string)reader["Description"],
                                    IO = (string)reader["IO"],
                                    AlarmLevel = (AlarmsLevel)Convert.ToInt32(reader["AlarmLevel"])
                                };
                            }
                        }
                    }
                    sQLiteConnection.Close();
                }
            }
            return Alarm;
        }
    }
}
