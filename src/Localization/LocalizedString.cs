/*
 * A fixed set of named text entries, each holding an id, a default text and the text for the
 * current language. GetLoadables builds one loadable per entry, whose callback writes the loaded
 * value into both the default and the current text. The implicit string conversion returns the
 * current text.
 */
namespace Localization {
  using Loading;
  using System.Collections.Generic;
  using Util;
  using static Util.FunctionUtil;

  public class LocalizedString : CustomEnum<LocalizedString>, LoadableDataObject {
    private string id_;
    private string default_;
    private string currLanguage_;

    /// <summary>
    /// Each default is the format "{0}", which passes the first format argument through unchanged.
    /// </summary>
    public static readonly LocalizedString MINERAL_UI_FORMAT = new LocalizedString("MineralFormat", "{0}");
    public static readonly LocalizedString CRYSTAL_UI_FORMAT = new LocalizedString("CrystalFormat", "{0}");
    public static readonly LocalizedString SUPPLY_UI_FORMAT  = new LocalizedString("SupplyFormat", "{0}");

    public static List<Loadable> GetLoadables() {
      List<Loadable> loadables = new List<Loadable>();
      // Walks every entry by index through Typecast; BindLast supplies str as SetDefault's last
      // argument, so loading calls SetDefault(target, value, str).
      for (int i = 0; i < SIZE.val_; ++i) {
        LocalizedString str = Typecast(i);
        loadables.Add(
            LoadableString.CreateInstance(str.id_, str.default_, BindLast<object, string, LocalizedString>(SetDefault, str)));
      }
      return loadables;
    }

    private static void SetDefault(object target, string val, LocalizedString str) {
      str.default_ = val;
      str.currLanguage_ = val;
    }

    private LocalizedString(string id, string english) : base(id) {
      id_ = id;
      default_ = english;
      currLanguage_ = english;
    }

    public string getId() {
      return id_;
    }

    public string getDefault() {
      return default_;
    }

    public string getString() {
      return currLanguage_;
    }

    internal void setCurrLanguageString(string str) {
      currLanguage_ = str;
    }

    public static implicit operator string(LocalizedString localizedString) {
      return localizedString.currLanguage_;
    }
  }
}
