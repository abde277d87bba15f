namespace DataPipe;

using A;

public class NN
{
    public int Z;
    public ProcessResult O;

    /// <summary>
    /// New instances always start with the flag ProcessResult.Unmatched.
    /// </summary>
    public NN(int value)
    {
        Z = value;
        O   = ProcessResult.Unmatched;
    }
}
