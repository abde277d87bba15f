namespace DataPipe;

using A;

public class NN
{
    public int Value;
    public ProcessResult ProcessResultFlag;

    /// <summary>
    /// New instances always start with the flag ProcessResult.Unmatched.
    /// </summary>
    public NN(int value)
    {
        Value = value;
        ProcessResultFlag   = ProcessResult.Unmatched;
    }
}
