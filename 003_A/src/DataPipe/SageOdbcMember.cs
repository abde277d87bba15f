/*
 * Mutable holder pairing a SageOdbcTransaction with a ProcessResult flag; the empty constructor
 * leaves the transaction null and the flag at the enum's default value.
 */
namespace DataPipe;

public class SageOdbcMember
{
    private SageOdbcTransaction sageOdbcTransaction;
    private ProcessResult processResultFlag;

    public SageOdbcMember()
    {
    }

    public SageOdbcTransaction SageOdbcTransaction
    {
        get
        {
            return sageOdbcTransaction;
        }
        set
        {
            sageOdbcTransaction = value;
        }
    }

    public ProcessResult ProcessResultFlag
    {
        get
        {
            return processResultFlag;
        }
        set
        {
            processResultFlag = value;
        }
    }
}
