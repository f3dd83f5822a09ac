/*
 * Classifies a file path as an image or an archive by its extension. Both checks take the
 * extension from GetExtension, lower it with the invariant culture, and compare it by ordinal
 * equality against strings fetched by numeric id through GetString. IsImageFile walks a fixed id
 * table, while IsArchiveFile first narrows by extension length and one character, so each path is
 * compared against at most three candidates. The string helpers take their arguments as object and
 * cast inside, so a non-string argument fails with an InvalidCastException.
 */
using System;
namespace SoldeRo.Helpers
{
    internal static class FileTypeHelper
    {
        /// <summary>
        /// Ids handed to GetString, one per accepted image extension; their order only sets the
        /// scan order, since the first match ends the scan.
        /// </summary>
        private static readonly int[] ImageExtensionIds =
        {
            22402, 22532, 22580, 22428, 22808, 22880, 22640, 22628, 22568, 22676,
            22556, 22544, 22440, 22700, 22712, 22688, 22748, 22954, 22592, 22820,
            22868, 22466, 22856, 22844, 22616, 22966, 22796, 22892, 22832, 22918,
            22604, 22930, 22652, 22416, 22494, 22906, 8480, 7484, 22942, 22784,
            22520, 22508, 22760, 5308, 22480, 22772, 22454, 22724, 8984, 22664,
            22736
        };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsImageFile(object path)
        {
            // The lowercasing uses the invariant culture, so the same path lowers alike on every
            // machine.
            object extension = ToLower(GetExtension(path), System.Globalization.CultureInfo.InvariantCulture);
            // Each id is resolved again on every call, so a miss costs one GetString call and one
            // comparison per table entry.
            foreach (int id in ImageExtensionIds)
            {
                if (StringEquals(extension, GetString(id)))
                {
                    return true;
                }
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsArchiveFile(object path)
        {
            object extension = ToLower(GetExtension(path), System.Globalization.CultureInfo.InvariantCulture);
            if (extension == null)
            {
                return false;
            }
            char c;
            // The length counts the leading period that Path.GetExtension keeps, so case 3 is a
            // period plus two characters; every index read below stays inside the length switched
            // on.
            switch (GetLength(extension))
            {
                case 3:
                    c = GetCharAt(extension, 1);
                    if (c == '7')
                    {
                        return StringEquals(extension, GetString(23126));
                    }
                    if (c == 'x')
                    {
                        return StringEquals(extension, GetString(23136));
                    }
                    return false;
                case 4:
                    c = GetCharAt(extension, 3);
                    // Characters above 'b' go to the inner switch; '7' and 'b' itself fall through
                    // to the two checks below, and anything else returns false.
                    if (c > 'b')
                    {
                        switch (c)
                        {
                            case 'r':
                                // Three candidates share this final character, so all of them are
                                // tried before returning false.
                                return StringEquals(extension, GetString(22990))
                                    || StringEquals(extension, GetString(23002))
                                    || StringEquals(extension, GetString(23014));
                            case 'o':
                                return StringEquals(extension, GetString(23074));
                            case 'm':
                                return StringEquals(extension, GetString(23062));
                            case 'p':
                                return StringEquals(extension, GetString(22978));
                            case 't':
                                return StringEquals(extension, GetString(23038));
                            case 'z':
                                return StringEquals(extension, GetString(23050));
                            default:
                                return false;
                        }
                    }
                    if (c == '7')
                    {
                        return StringEquals(extension, GetString(23026));
                    }
                    if (c == 'b')
                    {
                        return StringEquals(extension, GetString(23086));
                    }
                    return false;
                case 5:
                    c = GetCharAt(extension, 1);
                    if (c == '7')
                    {
                        return StringEquals(extension, GetString(23098));
                    }
                    if (c == 'g')
                    {
                        return StringEquals(extension, GetString(23112));
                    }
                    return false;
                case 6:
                    // Only one six-character candidate exists, so no character pre-check is made
                    // before comparing.
                    return StringEquals(extension, GetString(23146));
                default:
                    return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExtension(object b)
        {
            // Path.GetExtension keeps the leading period, returns an empty string when the name
            // has none, and returns null for a null path.
            return System.IO.Path.GetExtension((string)b);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCurrentCulture()
        {
            return System.Globalization.CultureInfo.CurrentCulture;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToLower(object b, object e)
        {
            return ((string)b).ToLower((System.Globalization.CultureInfo)e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetString(int b)
        {
            // Returns whatever the external lookup yields for the id, typed as object; callers
            // here only pass the result to StringEquals.
            return s6H6bTlZFBiV04I2UO0.KIp60eleZadNamkmq66.tMd3z9UuIF(b);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object b, object e)
        {
            // The string == operator compares character by character, not by reference, and treats
            // two nulls as equal.
            return (string)b == (string)e;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetLength(object b)
        {
            return ((string)b).Length;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static char GetCharAt(object b, int e)
        {
            // An index outside the string throws IndexOutOfRangeException.
            return ((string)b)[e];
        }
    }
}
