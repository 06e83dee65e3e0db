/*
 * Declares a cloneable language with a settable name and ISO code.
 */
namespace garlenex.I18n.Contracts {
    public interface ILanguage : System.ICloneable {
        string Name { get; set; }
        string Iso { get; set; }
    }
}
