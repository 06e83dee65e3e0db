/*
 * Reports which translation keys were updated and whether this is the initial load; the count is
 * derived from the key list.
 */
using System;
using System.Collections.Generic;

namespace garlenex.I18n.ValueObjects
{
    public class TranslationsUpdatedEventArgs : EventArgs
    {
        public bool IsInitial { get; }

        public int CountUpdated => UpdatedKeys.Count;
        public List<string> UpdatedKeys { get; }

        public TranslationsUpdatedEventArgs(bool isInitial, IEnumerable<string> updatedKeys)
        {
            IsInitial = isInitial;
            // The keys are copied into a new list, so later changes to the source sequence do not
            // alter the event data.
            UpdatedKeys = new List<string>(updatedKeys);
        }
    }
}
