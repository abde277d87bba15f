/*
 * Exception whose message names the failed functionality and the process information, both also
 * kept as read-only properties for callers.
 */
using System;

namespace DataPipe
{
    public class ProcessingException:Exception
    {
        

        public string Functionality { get;  }

        public string ProcessInformation { get; }

        /// <summary>
        /// Example: ("import", "client 5") gives "Processing of import for client 5 failed."
        /// </summary>
        public ProcessingException(string functionality, string processInformation ):base($"Processing of {functionality} for {processInformation} failed.")
        {
          

            Functionality=functionality;

            ProcessInformation=processInformation;


        }

       
       
    }
}
