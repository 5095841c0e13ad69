/*
 * Declares two enums: one for when error details are shown, one for which kind of validation
 * applies.
 */
using System;

namespace CalnoVik.Configuration.UI
{
    public enum ShowErrorDetailTypes
    {
        /// <summary>
        /// Never has the value 0, so an unset field of this enum reads as Never.
        /// </summary>
        Never,
        Always,
        LocalOnly,
    }

    public enum ValidationTypes
    {
        /// <summary>
        /// None has the value 0, so an unset field of this enum reads as None.
        /// </summary>
        None,
        Double,
        String,
        DateTime,
        File,
        Path
    }
}
