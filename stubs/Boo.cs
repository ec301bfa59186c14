// Stand-in for the Boo and UnityScript runtime helpers that compiled UnityScript calls
// (Boo.Lang.Runtime.RuntimeServices and UnityScript.Lang.UnityBuiltins), not served by NuGet.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static float UnboxSingle(object value) => Convert.ToSingle(value, CultureInfo.InvariantCulture);
        public static bool ToBool(object value) => value is bool b ? b : value != null;
    }
}

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static float parseFloat(object value) => float.Parse(value.ToString(), CultureInfo.InvariantCulture);
    }
}
