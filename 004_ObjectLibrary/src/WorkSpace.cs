/*
 * Provides the screen surface for controls: a WPF canvas that holds ControlBase items, selects
 * them by clicking and rubber-band dragging, accepts dragged items, and turns items and itself
 * into XML and back. SerializeObjects and DeserializeObjects work as a pair through reflection.
 * Each property an item has becomes an element under Properties, and on load each element found is
 * parsed back into the property of the same name. A type that writes an element must therefore
 * also expose the matching writable property. Items added by dropping or by AddChildren have their
 * write and login events forwarded through this canvas's own events, with AddChildren also
 * forwarding page events. BackColor reaches the canvas Background only through the binding made in
 * the constructor, and that binding depends on the Changed notifications the setters raise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace ObjectLibrary
{
    /// <summary>
    /// Children are placed with the Canvas attached Left, Top and ZIndex values.
    /// INotifyPropertyChanged is what lets the Background binding made in the constructor see
    /// BackColor changes.
    /// </summary>
    public class WorkSpace: Canvas, INotifyPropertyChanged
    {
        /// <summary>
        /// Each custom event starts with an empty delegate, so the forwarding handlers at the end
        /// can raise it with no null check even when nobody has subscribed. PageChange carries on
        /// the string that the page button reports.
        /// </summary>
        public event EventHandler<string> PageChange = delegate { };
        
        public event EventHandler<WriteDataChangeEvent> WriteChange = delegate { };
        public event EventHandler<UserLoginEvent> LoginChange = delegate { };


        public WorkSpace()
        {
            // Typ stores the runtime class name, so an instance of a subclass reports its own
            // class name rather than WorkSpace.
            Typ = GetType().Name;
            AllowDrop = true;
             // Empties the system clipboard every time a workspace is constructed, so anything
             // copied before that point can no longer be pasted.
             Clipboard.Clear();
             // Binds the canvas Background to this object's own BackColor, with the converter
             // turning the Color into a SolidColorBrush. The update trigger is PropertyChanged, so
             // a BackColor change made without Changed("BackColor") would leave the background as
             // it was. With the default white value, a new workspace shows a white background.
             var binding = new Binding
             {
                 Source = this,
                 Path = new PropertyPath("BackColor"),
                 Mode = BindingMode.TwoWay,
                 UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                 Converter = new ColorToSolidColorBrushValueConverter()
             };
             BindingOperations.SetBinding(this, Panel.BackgroundProperty, binding);
        }

        private string _ScreenName;
        [Category("Information")]
        public string ScreenName
        {
            get { return _ScreenName; }
            set
            {
                // Every setter in this class compares first and calls Changed only on a real
                // change, so assigning the current value notifies no listener.
                if(ScreenName != value)
                {
                    _ScreenName = value;
                    Changed("ScreenName");
                }
            }
        }

        
        private string _Typ;

        [Category("Information")]
        public string Typ
        {
            get { return _Typ; }
            // Only code inside the class can assign Typ, and the constructor is the one place that
            // does.
            private set
            {
                if (Typ != value)
                {
                    _Typ = value;
                    Changed("Typ");
                }
            }
        }
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name passed must match the property name exactly, because listeners such as the
        /// Background binding match on the path string "BackColor".
        /// </summary>
        protected void Changed(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Opaque white by default; the Background binding shows this value until BackColor is set.
        /// </summary>
        private Color _BackColor = Color.FromRgb(255, 255, 255);

        [Category("Appearance")]
        public Color BackColor
        {
            get { return _BackColor; }
            set
            {
                if (BackColor != value)
                {
                    _BackColor = value;
                    Changed("BackColor");
                }
            }
        }

        /// <summary>
        /// Opaque black by default, written with an explicit alpha of 255.
        /// </summary>
        private Color _Border_Color = Color.FromArgb(255, 0, 0, 0);
        [Category("Appearance")]
        public Color Border_Color
        {
            get { return _Border_Color; }
            set
            {
                if (Border_Color != value)
                {
                    _Border_Color = value;
                    Changed("Border_Color");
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
                if (!Border_Thickness.Equals(value))
                {
                    _Border_Thickness = value;
                    Changed("Border_Thickness");
                }
            }
        }

        /// <summary>
        /// Starts as a new Device rather than null. Browsable(false) keeps it out of property
        /// browsers, while Category still groups it.
        /// </summary>
        private Device _Device = new Device();
        [Category("Communication")]
        [Browsable(false)]
        public Device Device
        {
            get { return _Device; }
            set
            {
                if (Device != value)
                {
                    _Device = value;
                    Changed("Device");
                }
            }
        }
        private SelectionService selectionService;
        [Browsable(false)]
        public SelectionService SelectionService
        {
            // Created lazily on first access with this canvas as its owner, so all callers of this
            // workspace share one selection instance.
            get
            {
                if (selectionService == null)
                    selectionService = new SelectionService(this);
                return selectionService;
            }
        }




        /// <summary>
        /// Canvas point where a left click on empty background began. It is null whenever no rubber
        /// band can start: OnMouseDown sets it, and OnMouseMove clears it once the left button is
        /// up.
        /// </summary>
        private Point? rubberbandSelectionStartPoint = null;


        /// <summary>
        /// Builds one Objects element holding one Object child per item. It looks properties up by
        /// name through reflection rather than through a shared interface, so any object can be
        /// passed and only the properties it actually has are written. Each ternary yields null for
        /// a missing property, and XElement ignores null content, so an absent property produces no
        /// element at all.
        /// </summary>
        public static XElement SerializeObjects(IEnumerable<object> WorkSpaceObjects)
        {
            // Values go through XElement's own text conversion. Doubles and booleans use
            // XmlConvert, giving culture-free text such as 12.5 and true, which the
            // invariant-culture parsing on load expects. Other types use ToString, so a Color is
            // written as #AARRGGBB and an enum as its name.
            XElement Objects = new XElement("Objects");
            XElement rcs;
            XElement vtxs;
            XElement rds;
            XElement prs;
            foreach (object workSpaceObject in WorkSpaceObjects)
            {
                rcs = null;
                // RunColor must be exactly a List<ValueColor> and must not be null. Another type
                // makes the cast throw, and a null list makes the query throw.
                if (workSpaceObject.GetType().GetProperty("RunColor") != null)
                {
                    var objlist = (List<ValueColor>)workSpaceObject.GetType().GetProperty("RunColor").GetValue(workSpaceObject);
                    rcs = new XElement("RunColors"
                        , from itm in objlist
                          select new XElement("RunColor",
                          new XElement("Value", itm.Value),
                          new XElement("Color", itm.Color)
                        ));
                }

                vtxs = null;
                // Each entry becomes one ValueToText element. For example, Value 1, an opaque red
                // Color and Text On give <Value>1</Value><Color>#FFFF0000</Color><Text>On</Text>.
                if (workSpaceObject.GetType().GetProperty("ValueToText") != null)
                {
                    var objlist = (List<ValueToText>)workSpaceObject.GetType().GetProperty("ValueToText").GetValue(workSpaceObject);
                    vtxs = new XElement("ValueToTexts"
                        , from itm in objlist
                          select new XElement("ValueToText",
                          new XElement("Value", itm.Value),
                          new XElement("Color", itm.Color),
                          new XElement("Text", itm.Text)
                        ));
                }


                rds = null;
                // The property is ChartLines but the element is named ReadColors, and
                // DeserializeObjects reverses that same pairing. Renaming either side alone would
                // stop chart lines from loading.
                if (workSpaceObject.GetType().GetProperty("ChartLines") != null)
                {
                    var objlist = (System.Collections.ObjectModel.ObservableCollection<ReadColor>)workSpaceObject.GetType().GetProperty("ChartLines").GetValue(workSpaceObject);
                    rds = new XElement("ReadColors"
                        , from itm in objlist
                          select new XElement("ReadColor",
                          new XElement("ReadValue", itm.ReadValue),
                          new XElement("Title", itm.Title),
                          new XElement("Color", itm.Color
                          )
                          ));
                }

                prs = null;
                // Process is written as JournalValues. Each entry stores its DeviceName text under
                // a Device element, which holds a name and not a Device object.
                if (workSpaceObject.GetType().GetProperty("Process") != null)
                {
                    var objlist = (List<JournalValue>)workSpaceObject.GetType().GetProperty("Process").GetValue(workSpaceObject);
                    prs = new XElement("JournalValues"
                        , from itm in objlist
                          select new XElement("JournalValue",
                          new XElement("ReadVariable", itm.ReadVariable),
                          new XElement("Description", itm.Description),
                          new XElement("Value", itm.Value),
                          new XElement("Device", itm.DeviceName)
                        ));
                }

                // The assembly-qualified type name lets DeserializeObjects rebuild the exact class
                // with Type.GetType. Several element names differ from property names, such as
                // ObjectWidth to Width, LeftShift to x and ForeColor to Foreground, and the reader
                // must use the same pairs. Device is written as its Name, so the value must not be
                // null. UserLevel is written as its integer. A null Text gives an empty element.
                // The four list elements sit inside Properties, next to the plain values.
                XElement Obj = new XElement("Object"
                    , new XElement("Type", workSpaceObject.GetType().AssemblyQualifiedName)
                    , workSpaceObject.GetType().GetProperty("ID") == null ? null : new XElement("ID", workSpaceObject.GetType().GetProperty("ID").GetValue(workSpaceObject))

                    , workSpaceObject.GetType().GetProperty("IsGroup") == null ? null : new XElement("IsGroup", workSpaceObject.GetType().GetProperty("IsGroup").GetValue(workSpaceObject))
                    , workSpaceObject.GetType().GetProperty("ParentID") == null ? null : new XElement("ParentID", workSpaceObject.GetType().GetProperty("ParentID").GetValue(workSpaceObject))

                    , new XElement("Properties"
                        , workSpaceObject.GetType().GetProperty("ObjectWidth") == null ? null : new XElement("Width", workSpaceObject.GetType().GetProperty("ObjectWidth").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("ObjectHeight") == null ? null : new XElement("Height", workSpaceObject.GetType().GetProperty("ObjectHeight").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("LeftShift") == null ? null : new XElement("x", workSpaceObject.GetType().GetProperty("LeftShift").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("TopShift") == null ? null : new XElement("y", workSpaceObject.GetType().GetProperty("TopShift").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("ZIndex") == null ? null : new XElement("z", workSpaceObject.GetType().GetProperty("ZIndex").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Rotation") == null ? null : new XElement("Rotation", workSpaceObject.GetType().GetProperty("Rotation").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("BackColor") == null ? null : new XElement("BackColor", workSpaceObject.GetType().GetProperty("BackColor").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("ForeColor") == null ? null : new XElement("Foreground", workSpaceObject.GetType().GetProperty("ForeColor").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Font_Family") == null ? null : new XElement("FontFamily", workSpaceObject.GetType().GetProperty("Font_Family").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Font_Size") == null ? null : new XElement("FontSize", workSpaceObject.GetType().GetProperty("Font_Size").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Font_Style") == null ? null : new XElement("FontStyle", workSpaceObject.GetType().GetProperty("Font_Style").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Font_Weight") == null ? null : new XElement("FontWeight", workSpaceObject.GetType().GetProperty("Font_Weight").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Border_Color") == null ? null : new XElement("BorderColor", workSpaceObject.GetType().GetProperty("Border_Color").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Border_Thickness") == null ? null : new XElement("BorderThickness", workSpaceObject.GetType().GetProperty("Border_Thickness").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Horizontal") == null ? null : new XElement("HorizontalAlignment", workSpaceObject.GetType().GetProperty("Horizontal").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Vertical") == null ? null : new XElement("VerticalAlignment", workSpaceObject.GetType().GetProperty("Vertical").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Text") == null ? null : new XElement("Text", workSpaceObject.GetType().GetProperty("Text").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Device") == null ? null : new XElement("Device", ((Device)workSpaceObject.GetType().GetProperty("Device").GetValue(workSpaceObject)).Name)
                        , workSpaceObject.GetType().GetProperty("ReadVariable") == null ? null : new XElement("ReadVariable", workSpaceObject.GetType().GetProperty("ReadVariable").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("WriteVariable") == null ? null : new XElement("WriteVariable", workSpaceObject.GetType().GetProperty("WriteVariable").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("UserLevel") == null ? null : new XElement("UserLevel", (int)(UserLevels)workSpaceObject.GetType().GetProperty("UserLevel").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("AlarmList") == null ? null : new XElement("AlarmList", workSpaceObject.GetType().GetProperty("AlarmList").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Samples") == null ? null : new XElement("Samples", workSpaceObject.GetType().GetProperty("Samples").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Period") == null ? null : new XElement("Period", workSpaceObject.GetType().GetProperty("Period").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Page") == null ? null : new XElement("Page", workSpaceObject.GetType().GetProperty("Page").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("LimitL") == null ? null : new XElement("LimitL", workSpaceObject.GetType().GetProperty("LimitL").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("LimitH") == null ? null : new XElement("LimitH", workSpaceObject.GetType().GetProperty("LimitH").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Step") == null ? null : new XElement("Step", workSpaceObject.GetType().GetProperty("Step").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("AxisStepInit") == null ? null : new XElement("AxisStepInit", workSpaceObject.GetType().GetProperty("AxisStepInit").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("Floating") == null ? null : new XElement("Floating", workSpaceObject.GetType().GetProperty("Floating").GetValue(workSpaceObject))
                        , workSpaceObject.GetType().GetProperty("ReadError") == null ? null : new XElement("ReadError", workSpaceObject.GetType().GetProperty("ReadError").GetValue(workSpaceObject))

                        , vtxs
                        , rcs
                        , rds
                        , prs
                        )
                    );
                Objects.Add(Obj);
            }
            return Objects;
        }

        /// <summary>
        /// Rebuilds one item from an Object element written by SerializeObjects, moves it by
        /// OffsetX and OffsetY, and looks its device up by name in Devices. Every element is
        /// optional, and a missing one leaves the property at whatever the parameterless
        /// constructor set. When an element is present, the created type must have a writable
        /// property of the paired name and a fitting type. Otherwise GetProperty returns null or
        /// SetValue rejects the value, and the call throws.
        /// </summary>
        public static ControlBase DeserializeObjects(XElement itemXML, double OffsetX, double OffsetY, System.Collections.ObjectModel.ObservableCollection<Device> Devices)
        {
            // Type.GetType returns null when the name cannot be resolved. The check below then
            // lets it through, and Activator.CreateInstance throws for the null type. A resolved
            // type that is not a ControlBase is rejected before any instance is made.
            Type objType = Type.GetType(itemXML.Element("Type").Value);
            if (objType != null && !typeof(ControlBase).IsAssignableFrom(objType))
                throw new InvalidCastException("Type '" + objType.FullName + "' is not a " + typeof(ControlBase).Name + ".");
            // The item type needs a public parameterless constructor; the defaults it sets remain
            // for every element that is absent.
            object Obj = Activator.CreateInstance(objType);
            // Group membership comes back as SerializeObjects wrote it, so groups survive a load
            // and Paste can re-map them.
            if (itemXML.Element("IsGroup") != null)
                Obj.GetType().GetProperty("IsGroup").SetValue(Obj, bool.Parse(itemXML.Element("IsGroup").Value));
            if (itemXML.Element("ParentID") != null)
                Obj.GetType().GetProperty("ParentID").SetValue(Obj, Guid.Parse(itemXML.Element("ParentID").Value));
            // Sizes and positions are parsed with the invariant culture to match the XmlConvert
            // text written on save, so the same file loads under any current culture.
            if (itemXML.Element("Properties").Element("Width") != null)
                Obj.GetType().GetProperty("ObjectWidth").SetValue(Obj, double.Parse(itemXML.Element("Properties").Element("Width").Value, System.Globalization.CultureInfo.InvariantCulture));
            if (itemXML.Element("Properties").Element("Height") != null)
                Obj.GetType().GetProperty("ObjectHeight").SetValue(Obj, double.Parse(itemXML.Element("Properties").Element("Height").Value, System.Globalization.CultureInfo.InvariantCulture));
            // Only x and y take the offsets. For example, a stored x of 100 with an OffsetX of 20
            // gives LeftShift 120, while width, height and z keep their stored values.
            if (itemXML.Element("Properties").Element("x") != null)
                Obj.GetType().GetProperty("LeftShift").SetValue(Obj, double.Parse(itemXML.Element("Properties").Element("x").Value, System.Globalization.CultureInfo.InvariantCulture) + OffsetX);
            if (itemXML.Element("Properties").Element("y") != null)
                Obj.GetType().GetProperty("TopShift").SetValue(Obj, double.Parse(itemXML.Element("Properties").Element("y").Value, System.Globalization.CultureInfo.InvariantCulture) + OffsetY);
            if (itemXML.Element("Properties").Element("z") != null)
                Obj.GetType().GetProperty("ZIndex").SetValue(Obj, int.Parse(itemXML.Element("Properties").Element("z").Value, System.Globalization.CultureInfo.InvariantCulture));
            if (itemXML.Element("Properties").Element("Rotation") != null)
                Obj.GetType().GetProperty("Rotation").SetValue(Obj, int.Parse(itemXML.Element("Properties").Element("Rotation").Value));
            // ColorConverter reads the #AARRGGBB text that Color's ToString produced. It returns
            // an object, which is cast back to Color.
            if (itemXML.Element("Properties").Element("BackColor") != null)
                Obj.GetType().GetProperty("BackColor").SetValue(Obj, (Color)ColorConverter.ConvertFromString(itemXML.Element("Properties").Element("BackColor").Value));
            if (itemXML.Element("Properties").Element("Foreground") != null)
                Obj.GetType().GetProperty("ForeColor").SetValue(Obj, (Color)ColorConverter.ConvertFromString(itemXML.Element("Properties").Element("Foreground").Value));
            if (itemXML.Element("Properties").Element("FontFamily") != null)
                Obj.GetType().GetProperty("Font_Family").SetValue(Obj, new FontFamily(itemXML.Element("Properties").Element("FontFamily").Value));
            if (itemXML.Element("Properties").Element("FontSize") != null)
                Obj.GetType().GetProperty("Font_Size").SetValue(Obj, double.Parse(itemXML.Element("Properties").Element("FontSize").Value, System.Globalization.CultureInfo.InvariantCulture));
            // The font converters parse names such as Italic or Bold. The boxed result goes
            // straight to SetValue, which unboxes it into the property.
            if (itemXML.Element("Properties").Element("FontStyle") != null)
                Obj.GetType().GetProperty("Font_Style").SetValue(Obj, new FontStyleConverter().ConvertFromString(itemXML.Element("Properties").Element("FontStyle").Value));
            if (itemXML.Element("Properties").Element("FontWeight") != null)
                Obj.GetType().GetProperty("Font_Weight").SetValue(Obj, new FontWeightConverter().ConvertFromString(itemXML.Element("Properties").Element("FontWeight").Value));
            if (itemXML.Element("Properties").Element("BorderColor") != null)
                Obj.GetType().GetProperty("Border_Color").SetValue(Obj, (Color)ColorConverter.ConvertFromString(itemXML.Element("Properties").Element("BorderColor").Value));
            if (itemXML.Element("Properties").Element("BorderThickness") != null)
                Obj.GetType().GetProperty("Border_Thickness").SetValue(Obj, int.Parse(itemXML.Element("Properties").Element("BorderThickness").Value));
            // ignoreCase is true, so Left and left both parse, while a name that is not a member
            // of the enum throws.
            if (itemXML.Element("Properties").Element("HorizontalAlignment") != null)
                Obj.GetType().GetProperty("Horizontal").SetValue(Obj, (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), itemXML.Element("Properties").Element("HorizontalAlignment").Value, true));
            if (itemXML.Element("Properties").Element("VerticalAlignment") != null)
                Obj.GetType().GetProperty("Vertical").SetValue(Obj, (VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), itemXML.Element("Properties").Element("VerticalAlignment").Value, true));
            // A Text element saved from a null string is empty, so it comes back as an empty
            // string rather than null.
            if (itemXML.Element("Properties").Element("Text") != null)
                Obj.GetType().GetProperty("Text").SetValue(Obj, itemXML.Element("Properties").Element("Text").Value);

            if (itemXML.Element("Properties").Element("AlarmList") != null)
                Obj.GetType().GetProperty("AlarmList").SetValue(Obj, itemXML.Element("Properties").Element("AlarmList").Value);
            if (itemXML.Element("Properties").Element("Samples") != null)
                Obj.GetType().GetProperty("Samples").SetValue(Obj, Convert.ToInt32(itemXML.Element("Properties").Element("Samples").Value));
            if (itemXML.Element("Properties").Element("Period") != null)
                Obj.GetType().GetProperty("Period").SetValue(Obj, Convert.ToInt32(itemXML.Element("Properties").Element("Period").Value));
            if (itemXML.Element("Properties").Element("Page") != null)
                Obj.GetType().GetProperty("Page").SetValue(Obj, itemXML.Element("Properties").Element("Page").Value);
            if (itemXML.Element("Properties").Element("LimitL") != null)
                Obj.GetType().GetProperty("LimitL").SetValue(Obj, Convert.ToDouble(itemXML.Element("Properties").Element("LimitL").Value, System.Globalization.CultureInfo.InvariantCulture));
            if (itemXML.Element("Properties").Element("LimitH") != null)
                Obj.GetType().GetProperty("LimitH").SetValue(Obj, Convert.ToDouble(itemXML.Element("Properties").Element("LimitH").Value, System.Globalization.CultureInfo.InvariantCulture));
            if (itemXML.Element("Properties").Element("Step") != null)
                Obj.GetType().GetProperty("Step").SetValue(Obj, Convert.ToDouble(itemXML.Element("Properties").Element("Step").Value, System.Globalization.CultureInfo.InvariantCulture));
            // Floating and ReadError receive the raw element text, so the properties being set
            // must accept a string.
            if (itemXML.Element("Properties").Element("Floating") != null)
                Obj.GetType().GetProperty("Floating").SetValue(Obj, itemXML.Element("Properties").Element("Floating").Value);
            if (itemXML.Element("Properties").Element("ReadError") != null)
                Obj.GetType().GetProperty("ReadError").SetValue(Obj, itemXML.Element("Properties").Element("ReadError").Value);
            if (itemXML.Element("Properties").Element("AxisStepInit") != null)
                Obj.GetType().GetProperty("AxisStepInit").SetValue(Obj, Convert.ToInt32(itemXML.Element("Properties").Element("AxisStepInit").Value));
            // An empty Device element, which is what a device with an empty or null name writes,
            // is skipped, and the device set by the constructor remains.
            if (itemXML.Element("Properties").Element("Device") != null && itemXML.Element("Properties").Element("Device").Value!="")
            {
                // With no device list, a new placeholder Device is assigned so the item still has
                // one, and the saved name is not kept.
                if (Devices == null || Devices.Count == 0)
                {
                    Obj.GetType().GetProperty("Device").SetValue(Obj, new Device());
                }
                else
                {
                    // Single requires exactly one device with the saved name; none or duplicates
                    // throw InvalidOperationException. The item gets the list's own Device
                    // instance, so it shares state with every other item bound to that device.
                    Device device = Devices.Single(x => x.Name == itemXML.Element("Properties").Element("Device").Value);
                    Obj.GetType().GetProperty("Device").SetValue(Obj, device);
                }
            }
            if (itemXML.Element("Properties").Element("ReadVariable") != null)
                Obj.GetType().GetProperty("ReadVariable").SetValue(Obj, itemXML.Element("Properties").Element("ReadVariable").Value);
            if (itemXML.Element("Properties").Element("WriteVariable") != null)
                Obj.GetType().GetProperty("WriteVariable").SetValue(Obj, itemXML.Element("Properties").Element("WriteVariable").Value);
            // UserLevel was stored as an integer and is cast back. Any integer parses, including
            // one with no named UserLevels member.
            if (itemXML.Element("Properties").Element("UserLevel") != null)
                Obj.GetType().GetProperty("UserLevel").SetValue(Obj, (UserLevels)int.Parse(itemXML.Element("Properties").Element("UserLevel").Value));

            // Each list element is rebuilt into a new list that replaces the property as a whole,
            // so an empty RunColors element gives an empty list rather than the default. Every
            // child must contain Value and Color, and a missing one throws.
            if (itemXML.Element("Properties").Element("RunColors") != null)
            {
                List<ValueColor> rcs = new List<ValueColor>();
                foreach (XElement itm in itemXML.Element("Properties").Element("RunColors").Elements())
                {
                    ValueColor rc = new ValueColor();
                    rc.Value = Convert.ToInt32(itm.Element("Value").Value);
                    rc.Color = (Color)ColorConverter.ConvertFromString(itm.Element("Color").Value);
                    rcs.Add(rc);
                }
                Obj.GetType().GetProperty("RunColor").SetValue(Obj, rcs);
            }
            if (itemXML.Element("Properties").Element("ValueToTexts") != null)
            {
                List<ValueToText> vts = new List<ValueToText>();
                foreach (XElement itm in itemXML.Element("Properties").Element("ValueToTexts").Elements())
                {
                    ValueToText vt = new ValueToText();
                    // Value goes through Convert.ToInt32, so the saved text must be an integer: 5
                    // loads, while 5.5 throws.
                    vt.Value = Convert.ToInt32(itm.Element("Value").Value);
                    vt.Color = (Color)ColorConverter.ConvertFromString(itm.Element("Color").Value);
                    vt.Text = itm.Element("Text").Value;
                    vts.Add(vt);
                }
                Obj.GetType().GetProperty("ValueToText").SetValue(Obj, vts);
            }
            // JournalValue.Value is read with Convert.ToInt32 as well. Device holds the saved
            // device name text and is not resolved against Devices.
            if (itemXML.Element("Properties").Element("JournalValues") != null)
            {
                List<JournalValue> prs = new List<JournalValue>();
                foreach (XElement itm in itemXML.Element("Properties").Element("JournalValues").Elements())
                {
                    JournalValue pr = new JournalValue();
                    pr.ReadVariable  = itm.Element("ReadVariable").Value;
                    pr.Description  = itm.Element("Description").Value;
                    pr.DeviceName = itm.Element("Device").Value;
                    pr.Value = Convert.ToInt32(itm.Element("Value").Value);
                    prs.Add(pr);
                }
                Obj.GetType().GetProperty("Process").SetValue(Obj, prs);
            }
            // ChartLines must be assigned an ObservableCollection<ReadColor>, matching the cast
            // SerializeObjects uses when writing it.
            if (itemXML.Element("Properties").Element("ReadColors") != null)
            {
                System.Collections.ObjectModel.ObservableCollection<ReadColor> rds = new System.Collections.ObjectModel.ObservableCollection<ReadColor>();

                foreach (XElement itm in itemXML.Element("Properties").Element("ReadColors").Elements())
                {
                    ReadColor rd = new ReadColor();
                    rd.ReadValue = itm.Element("ReadValue").Value;
                    rd.Title = itm.Element("Title").Value;
                    rd.Color = (Color)ColorConverter.ConvertFromString(itm.Element("Color").Value);
                    rds.Add(rd);
                }
                Obj.GetType().GetProperty("ChartLines").SetValue(Obj, rds);
            }
            // The cast cannot fail here, because a resolved type that was not a ControlBase was
            // rejected at the top.
            return (ControlBase)Obj;
        }


        /// <summary>
        /// Writes only the canvas's own settings: type, name, size and colors, without any
        /// children. Width and Height are written as they stand, so a canvas whose size was never
        /// set writes NaN for them.
        /// </summary>
        public XElement SerializeWorkSpace()
        {
            return new XElement("WorkSpace"
                         , new XElement("Type", GetType().AssemblyQualifiedName)
                         , new XElement("ScreenName", ScreenName)
                         , new XElement("Width", Width)
                         , new XElement("Height", Height)
                         , new XElement("BackColor", BackColor)
                         , new XElement("Border_Color", Border_Color)
                    );
        }




        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // e.Source equals the canvas only when the press lands on empty background. A press on
            // a child item arrives with that child as the source, so this block neither clears the
            // selection nor starts a rubber band for it.
            if (e.Source == this)
            {
                // in case that this click is the start of a 
                // drag operation we cache the start point
                this.rubberbandSelectionStartPoint = new Point?(e.GetPosition(this));

                // if you click directly on the canvas all
                // selected items are 'de-selected'
                this.SelectionService.ClearSelection();
                // Focus moves keyboard input to the canvas. Marking the event handled stops it
                // from bubbling on to parent elements.
                this.Focus();

                e.Handled = true;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The start point lives only while the left button is held. A move with the button
            // released drops it, so a later move after a plain click starts no rubber band.
            if (e.LeftButton != MouseButtonState.Pressed)
                this.rubberbandSelectionStartPoint = null;

            // Each move that still has a start point builds a new RubberbandAdorner from that
            // cached point and adds it to the adorner layer.
            if (this.rubberbandSelectionStartPoint.HasValue)
            {
                // ask for the AdornerLayer (Visual),
                // which is responsible for maintaining adorners

                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);

                // GetAdornerLayer returns null when no adorner layer exists above this canvas, and
                // in that case nothing is drawn.
                if (adornerLayer != null)
                {
                    RubberbandAdorner adorner = new RubberbandAdorner(this, rubberbandSelectionStartPoint);
                    if (adorner != null)
                    {
                        adornerLayer.Add(adorner);
                    }
                }
            }
            // Every move is marked handled, including moves that do nothing here.
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            // GetData returns null when the drag carries no DragObject, and the as cast adds the
            // same guard, so foreign drops fall through unhandled.
            var dragObject = e.Data.GetData(typeof(DragObject)) as DragObject;

            if (dragObject != null && dragObject.UI != null)
            {
                ControlBase newItem = dragObject.UI;
                // Events are hooked before the item is placed, so writes and logins from the
                // dropped item reach subscribers of this workspace's events.
                newItem.WriteChange += NewItem_WriteChange;
                if (newItem is Login) (newItem as Login).LoginChange+=Login_LoginChange;
                if (newItem != null)
                {
                    var position = e.GetPosition(this);

                    // With a desired size, the item is centred on the drop point and clamped at 0.
                    // For example, dropping a 100 by 40 item at (30, 50) gives Left max(0, 30 -
                    // 50) = 0 and Top max(0, 50 - 20) = 30.
                    if (dragObject.DesiredSize.HasValue)
                    {
                        var desiredSize = (System.Windows.Size)dragObject.DesiredSize;
                        newItem.Width = desiredSize.Width;
                        newItem.Height = desiredSize.Height;

                        Canvas.SetLeft(newItem,
                            Math.Max(0, position.X - newItem.Width / 2));
                        Canvas.SetTop(newItem,
                            Math.Max(0, position.Y - newItem.Height / 2));
                    }
                    else
                    {
                        // Without a desired size, the item's top-left corner goes to the drop
                        // point, clamped at 0, and its current Width and Height are kept.
                        Canvas.SetLeft(newItem, Math.Max(0, position.X));
                        Canvas.SetTop(newItem, Math.Max(0, position.Y));
                    }

                    // The z-order is the child count before adding. With 3 children present, the
                    // new item gets 3 and sits above items numbered 0 to 2.
                    Canvas.SetZIndex(newItem, Children.Count);

                    this.Children.Add(newItem);

                    // The dropped item joins the selection and then takes keyboard focus.
                    this.SelectionService.AddToSelection(newItem);

                    newItem.Focus();
                }

                e.Handled = true;
            }
        }

        ///<summary>
        ///used to change work space from bin, best way that works for now, and login form from outside
        ///</summary>
        public void AddChildren(ControlBase child)
        {
            // No position, size or z-order is set here, so the child keeps whatever it already
            // has, such as the values DeserializeObjects gave it. Subscriptions are added on every
            // call, so adding the same child twice forwards each of its events twice.
            this.Children.Add(child);
            child.WriteChange += NewItem_WriteChange;
            if (child is Login) (child as Login).LoginChange += Login_LoginChange;
            // A page button's page request is routed to this workspace's PageChange, which passes
            // on the same string.
            if (child is PageButton) (child as PageButton).PageChange+=PageButton_PageChange;
        }

        /// <summary>
        /// Re-raises with the workspace as sender. The original button is not passed on, only the
        /// string it reported.
        /// </summary>
        private void PageButton_PageChange(object sender, string e)
        {
            PageChange(this, e);
        }

        /// <summary>
        /// Re-raises the child's write request with the workspace as sender and the event data
        /// unchanged, so subscribers cannot tell which child wrote.
        /// </summary>
        private void NewItem_WriteChange(object sender, WriteDataChangeEvent e)
        {
            this.WriteChange(this,e);
        }

        /// <summary>
        /// Re-raises a Login item's login change with the workspace as sender and the same
        /// UserLoginEvent data.
        /// </summary>
        private void Login_LoginChange(object sender, UserLoginEvent e)
        {
            this.LoginChange(this, e);
        }

    }
}
