/*
 * Passes the newly built translator to post-build actions; TranslatorBuilder creates a new
 * instance for each registered action.
 */
using System;
using garlenex.I18n.Contracts;

namespace garlenex.I18n.ValueObjects
{
    public class PostTranslatorBuildEventArgs : EventArgs
    {
        public ITranslator Translator { get; set; }

        public PostTranslatorBuildEventArgs(ITranslator translator)
        {
            Translator = translator;
        }
    }
}
