namespace DataPipe;

using A;

public class NN
{
    public int Z;
    public WI O;

    /// <summary>
    /// New instances always start with the flag WI.J.
    /// </summary>
    public NN(int value)
    {
        Z = value;
        O   = WI.J;
    }
}
