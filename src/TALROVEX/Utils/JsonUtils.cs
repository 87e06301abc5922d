/*
 * Reads typed values by key from a parsed JSON dictionary, falling back to null or a default when
 * a key is absent or its value is null.
 */
#region

using System;
using System.Collections.Generic;
using TALROVEX.API.WidgetWeather;

#endregion

namespace TALROVEX.Utils
{
public static class JsonUtils
{
    #region Methods

    public static String to_string(Dictionary<String,object> jitem, String tag)
    {
        object o;
        return jitem.TryGetValue(tag, out o) ? (o == null ? null : o.ToString()) : null;
    }
    
    public static bool to_boolean(Dictionary<String,object> jitem, String tag, bool defaultValue)
    {
        object o;
        if(!jitem.TryGetValue(tag, out o)){
            return defaultValue;
        }
        else{
            // The value's text must be an integer, with any nonzero number meaning true; other
            // text makes Int32.Parse throw.
            return o == null ? defaultValue : !Int32.Parse(o.ToString()).Equals(0);
        }
    }
    #endregion
}
}
