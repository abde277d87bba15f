/*
 * Wraps a value with a flag that starts false and can only be set, letting matching code find
 * items left without a partner.
 */
namespace DataPipe
{
    public class UsageTracker<T>
    {
        T value;

        bool used;


        public UsageTracker(T value)
        {
            this.value = value;
            this.used = false;
        }



        /// <summary>
        /// was used or not
        /// </summary>
        public bool IsUsed => used;


        public T Item => value;

        public void SetUsed()
        {
            this.used= true;
        }

        
    }
}
