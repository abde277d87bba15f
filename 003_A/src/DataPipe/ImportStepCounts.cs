/*
 * Immutable record of how many rows one import step inserted, updated and deleted; the three
 * counts are fixed in the constructor and can only be read afterwards.
 */
namespace DataPipe;

public class ImportStepCounts
{
    private readonly int inserted;
    private readonly int updated;
    private readonly int deleted;

    public ImportStepCounts(int inserted,
              int updated,
              int deleted)
    {
        this.inserted = inserted;
        this.updated   = updated;
        this.deleted = deleted;
    }

    public int Inserted
    {
        get
        {
            return inserted;
        }
    }

    public int Updated
    {
        get
        {
            return updated;
        }
    }

    public int Deleted
    {
        get
        {
            return deleted;
        }
    }
}
