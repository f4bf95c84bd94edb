namespace CANculator.CAN
{
    /// <summary>
    /// Microcontroller families. dsPIC divides its clock by two before the prescaler, the others
    /// do not.
    /// </summary>
    public enum MCUtypes
    {
        dsPIC,
        AVR,
        ARMSTM,
        ARMSTELLARIS
    }
}
