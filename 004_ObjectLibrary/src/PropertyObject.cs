/*
 * Wraps any object as the payload type of PropertyObjectEvent.
 */
namespace ObjectLibrary
{
    public class PropertyObject
    {
        public object PropertyObj { get; set; }

        public PropertyObject(object PropertyObj)
        {
            this.PropertyObj = PropertyObj;
        }
    }
}
