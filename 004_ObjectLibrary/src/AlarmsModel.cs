/*
 * Plain record of one alarm: numeric ID, description, IO text and its AlarmsLevel.
 */
namespace ObjectLibrary
{
    public class AlarmsModel
    {
        public int ID { get; set; }
        public string Description { get; set; }
        public string IO { get; set; }
        public AlarmsLevel AlarmLevel { get; set; }
    }
}
