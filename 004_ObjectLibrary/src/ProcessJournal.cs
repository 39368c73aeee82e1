/*
 * One process journal entry: id, user name, timestamp and description.
 */
using System;

namespace ObjectLibrary
{
    public class ProcessJournal
    {
        public int id { get; set; }
        public string UserName { get; set; }
        public DateTime date { get; set; }
        public string Description { get; set; }
    }
}
