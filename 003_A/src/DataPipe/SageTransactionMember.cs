/*
 * Mutable holder pairing a stored Transaction with a ProcessResult flag and an optional
 * SageOdbcMember that it is linked to. The empty constructor leaves both references null and the
 * flag at the enum's default value. All three are plain settable properties with no checks.
 */
namespace DataPipe;

using DataAccessDB;

public class SageTransactionMember
{
    private Transaction sageTransaction;
    private ProcessResult          processResultFlag;
    private SageOdbcMember          synchronizeTo;

    public SageTransactionMember()
    {
    }

    public Transaction SageTransaction
    {
        get
        {
            return sageTransaction;
        }
        set
        {
            sageTransaction = value;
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

    public SageOdbcMember SageOdbcMemberSynchronizeTo
    {
        get
        {
            return synchronizeTo;
        }
        set
        {
            synchronizeTo = value;
        }
    }
}
