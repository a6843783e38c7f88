namespace ObleTix.FGU
{
    /// <summary>
    /// Waveform of the function generator.
    /// </summary>
    public enum Function
    {
        Sine,
        Square,
        Triangle
    }
}
