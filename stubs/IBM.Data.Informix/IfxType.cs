// Stand-in for IBM's Informix .NET driver (IBM.Data.Informix): the parameter type enum, with only
// the members the program uses.
namespace IBM.Data.Informix
{
    /// <summary>
    /// Informix data types for command parameters.
    /// </summary>
    public enum IfxType
    {
        /// <summary>Fixed-length character data.</summary>
        Char,
        /// <summary>Long variable-length character data.</summary>
        LVarChar,
        /// <summary>Two-byte integer.</summary>
        SmallInt,
        /// <summary>Variable-length character data.</summary>
        VarChar
    }
}
