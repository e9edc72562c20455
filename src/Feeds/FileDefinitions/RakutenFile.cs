/*
 * Holds a file's name together with its date as two public fields.
 */
using System;

namespace VaultProcessor.Feeds.FileDefinitions
{
    class RakutenFile
    {
        public string FileName;
        public DateTime FileDate;
    }    
}
