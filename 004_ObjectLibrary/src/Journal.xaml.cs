/*
 * Shows two journals from DB\data.sqlite under ProjectPath in two data grids. Refresh reloads the
 * user journal and RefreshProcess the process journal, each taking the 100 newest rows by
 * DateTime. The grids are bound in the constructor to private observable collections that the
 * refresh methods clear and refill in place, so no rebinding is needed. Nothing loads until
 * ProjectPath is set and a refresh method is called. The other properties are the same appearance
 * and layout settings as the other controls, plus a Process list edited through the property
 * grid's collection editor.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace ObjectLibrary
{
    /// <summary>
    /// Логика взаимодействия для Journal.xaml
    /// </summary>
    public partial class Journal : ControlBase
    {
        /// <summary>
        /// Reassigned and disposed by each refresh call; no connection stays open between calls.
        /// </summary>
        private SQLiteConnection sQLiteConnection;

        /// <summary>
        /// While this is null or empty, both refresh methods return at once and leave the earlier
        /// rows in place.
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
            // Only the constructor assigns this, with the runtime class name "Journal".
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
        /// Default size is 140 by 30, the same as DeviceControl.
        /// </summary>
        private double _ObjectWidth = 140;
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
        /// Opaque white background, black text, Segoe UI at size 12 and a black border 1 unit thick
        /// by default.
        /// </summary>
        private Color _BackColor = Color.FromRgb(255, 255, 255);
        /// <summary>
        /// Цвет текста
        /// </summary>
        [Category("Appearance")]
        public Color ForeColor
        {
            get
            {
                return this._ForeColor;
            }
            set
            {
                if (this.ForeColor != value)
                {
                    this._ForeColor = value;
                    this.Changed("ForeColor");
                }
            }
        }
        private Color _ForeColor = Color.FromRgb(0, 0, 0);


        /// <summary>
        /// Семейство шрифта
        /// </summary>
        [Category("Appearance")]
        public FontFamily Font_Family
        {
            get
            {
                return _Font_Family;
            }
            set
            {
                if (Font_Family != value)
                {
                    _Font_Family = value;
                    this.Changed("Font_Family");
                }
            }
        }
        private FontFamily _Font_Family = new FontFamily("Segoe UI");
        /// <summary>
        /// Размер шрифта
        /// </summary>
        [Category("Appearance")]
        public double Font_Size
        {
            get
            {
                return _Font_Size;
            }
            set
            {
                if (Font_Size != value)
                {
                    _Font_Size = value;
                    this.Changed("Font_Size");
                }
            }
        }
        private double _Font_Size = 12;
        /// <summary>
        /// Стиль шрифта
        /// </summary>
        [Category("Appearance")]
        public FontStyle Font_Style
        {
            get
            {
                return _Font_Style;
            }
            set
            {
                if (Font_Style != value)
                {
                    _Font_Style = value;
                    this.Changed("Font_Style");
                }
            }
        }
        /// <summary>
        /// Style and weight stay at their struct defaults unless set.
        /// </summary>
        private FontStyle _Font_Style;
        /// <summary>
        /// Жирность шрифта
        /// </summary>
        [Category("Appearance")]
        public FontWeight Font_Weight
        {
            get
            {
                return _Font_Weight;
            }
            set
            {
                if (Font_Weight != value)
                {
                    _Font_Weight = value;
                    this.Changed("Font_Weight");
                }
            }
        }
        private FontWeight _Font_Weight;

        /// <summary>
        /// Цвет границы
        /// </summary>
        [Category("Appearance")]
        public Color Border_Color
        {
            get
            {
                return this._Border_Color;
            }
            set
            {
                if (this.Border_Color != value)
                {
                    this._Border_Color = value;
                    this.Changed("Border_Color");
                }
            }
        }
        private Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        /// <summary>
        /// Ширина границы
        /// </summary>
        [Category("Appearance")]
        public int Border_Thickness
        {
            get
            {
                return this._Border_Thickness;
            }
            set
            {
                // Stored as given; no range check, unlike Rotation.
                if (this.Border_Thickness != value)
                {
                    _Border_Thickness = value;
                    this.Changed("Border_Thickness");
                }
            }
        }
        private int _Border_Thickness = 1;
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
                    // Clamped to 0..360: 500 becomes 360 and -5 becomes 0. The guard compares the
                    // raw input, so Changed can fire while the stored value stays the same.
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
        /// Значения журнала процесса
        /// </summary>
        [Category("Communication")]
        [Editor(typeof(CollectionEditor), typeof(CollectionEditor))]
        public System.Collections.Generic.List<JournalValue> Process
        {
            // The Editor attribute makes the Xceed property grid open its CollectionEditor for
            // this list. Unlike the other properties, the setter does not call Changed, so
            // replacing the list is not reported.
            get { return _Process; }
            set
            {
                _Process = value;
            }
        }
        private System.Collections.Generic.List<JournalValue> _Process = new System.Collections.Generic.List<JournalValue>();

        /// <summary>
        /// Item source of DataGridUserJournal. It must remain this instance, because the grid is
        /// bound to it only once, in the constructor.
        /// </summary>
        private ObservableCollection<JournalModel> UserJournal = new ObservableCollection<JournalModel>();

        /// <summary>
        /// The field shares its name with the ProcessJournal type, so inside this class the bare
        /// name means the field.
        /// </summary>
        private ObservableCollection<ProcessJournal> ProcessJournal = new ObservableCollection<ProcessJournal>();

        public Journal()
        {
            this.InitializeComponent();

            this.DataContext = this;

            this.Typ = this.GetType().Name;

            // Bound once here; later refreshes change only the contents.
            DataGridUserJournal.ItemsSource = UserJournal;
            DataGridProcessJournal.ItemsSource = ProcessJournal;
        }

        /// <summary>
        /// Reloads the user journal. It clears the collection, then adds up to 100 rows of the
        /// UserJournal table with the newest DateTime first, so the grid's first row is the latest
        /// entry.
        /// </summary>
        public void Refresh()
        {

            if (!string.IsNullOrEmpty(ProjectPath))
            {
                // Cleared before the connection opens. If opening or reading throws, the grid is
                // left empty or partly filled, and the exception reaches the caller after finally
                // closes the connection.
                this.UserJournal.Clear();

                // Both journals read the same file; the relative DB\data.sqlite is combined under
                // ProjectPath.
                string cs = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(ProjectPath, "DB\\data.sqlite"));
                using (sQLiteConnection = new SQLiteConnection(cs))
                {
                    try
                    {
                        sQLiteConnection.Open();
                        using SQLiteCommand command = new SQLiteCommand("select * from UserJournal ORDER BY DateTime Desc LIMIT 100", sQLiteConnection);
                        // The command above is a using declaration and is disposed when the try
                        // block ends.
                        using (SQLiteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Columns id, UserName, Description, DateTime and New map onto
                                // JournalModel; the string casts expect text in each of those
                                // columns.
                                this.UserJournal.Add(new JournalModel()
                                {
                                    id = Convert.ToInt32(dr["id"]),
                                    UserName = (string)dr["UserName"],
                                    Description = (string)dr["Description"],
                                    date = Convert.ToDateTime(dr["DateTime"]),
                                    NewValue = (string)dr["New"]
                                });
                            }

                        }
                    }
                    finally
                    {
                        sQLiteConnection.Close();
                    }

                }
            }
        }
        /// <summary>
        /// Same steps as Refresh, but for the ProcessJournal table, feeding DataGridProcessJournal.
        /// </summary>
        public void RefreshProcess()
        {

            if (!string.IsNullOrEmpty(ProjectPath))
            {
                // Cleared before the query runs, so a failure leaves this grid empty or partly
                // filled.
                this.ProcessJournal.Clear();

                string cs = string.Format("Data Source={0};Version=3;Pooling=True;Max Pool Size=100;", Path.Combine(ProjectPath, "DB\\data.sqlite"));
                using (sQLiteConnection = new SQLiteConnection(cs))
                {
                    try
                    {
                        sQLiteConnection.Open();
                        using SQLiteCommand command = new SQLiteCommand("select * from ProcessJournal ORDER BY DateTime Desc LIMIT 100", sQLiteConnection);
                        using (SQLiteDataReader dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // The type name is qualified because the bare ProcessJournal means
                                // the field here. Process rows carry no New column, so only id,
                                // UserName, Description and DateTime are read.
                                this.ProcessJournal.Add(new ObjectLibrary.ProcessJournal()
                                {
                                    id = Convert.ToInt32(dr["id"]),
                                    UserName = (string)dr["UserName"],
                                    Description = (string)dr["Description"],
                                    date = Convert.ToDateTime(dr["DateTime"])
                                });
                            }

                        }
                    }
                    finally
                    {
                        // Runs even when reading throws; the exception then goes on to the caller.
                        sQLiteConnection.Close();
                    }

                }
            }
        }
    }
}
