/*
 * One journal entry: id, user name, timestamp, description and the new value as text.
 */
using Prism.Mvvm;
using System;

namespace ObjectLibrary
{
    public class JournalModel
    {
        public int id { get; set; }
        public string UserName { get; set; }
        public DateTime date { get; set; }
        public string Description { get; set; }
        public string NewValue { get; set; }
    }
}
