namespace Agilent.BRARENIA.SPT.Widgets {
    /// <summary>
    /// coding used to display a numeric value
    /// </summary>
    public enum NUMERIC_VALUE_TEXTBOX_CODING {
        /// <summary>
        /// Number base the edit panel shows the value in.
        /// </summary>
        BIN,
        HEX,
        DEC
    } // ENUM: NUMERIC_VALUE_TEXTBOX_CODING
} // NAMESPACE: Agilent.BRARENIA.SPT.Widgets
