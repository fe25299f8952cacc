/*
 * Groups five public string fields for one entry; as a struct, assignments copy the whole entry.
 */
using System;
using System.Data.Odbc;


namespace PrinoVex.Recovery.Email
{
    struct DistListEntry
    {
        public string Name;
        public string flags;
        public string Type;
        public string EmailID;
        public string EntryID;
    }
}
