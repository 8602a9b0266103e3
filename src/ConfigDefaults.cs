using System.Collections.Generic;

namespace PelsaRo.Labels;

/// <summary>
/// One entry of the default config. When IsComment is true, ConfigName is written as an XML comment
/// instead of an element, and DefaultValue is ignored.
/// </summary>
public class ConfigDefault
{
    public string ConfigName;
    public string DefaultValue;
    public bool IsComment;

    /// <summary>
    ///     Default constructor
    /// </summary>
    /// <param name="_ConfigName"></param>
    /// <param name="_DefaultValue"></param>
    /// <param name="_IsComment"></param>
    public ConfigDefault(string _ConfigName, string _DefaultValue = "", bool _IsComment = false)
    {
        this.ConfigName = _ConfigName;
        this.DefaultValue = _DefaultValue;
        this.IsComment = _IsComment;
    }
}

/// <summary>
///     A Simple List of Default Config Values
/// </summary>
public class ConfigDefaultList : List<ConfigDefault>
{
}
