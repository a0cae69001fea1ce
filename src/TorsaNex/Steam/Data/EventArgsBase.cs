/*
 * Base for the Steam result arguments, carrying an error flag and message that derived
 * constructors can take over from another result.
 */
using UnityEngine;

namespace TorsaNex.Steam.Data
{
    public class EventArgsBase : System.EventArgs
    {
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }

        public EventArgsBase()
        {

        }

        public EventArgsBase(EventArgsBase p_copyFromArgs)
        {
            // A null source leaves IsError false and ErrorMessage null.
            if (p_copyFromArgs != null)
            {
                IsError = p_copyFromArgs.IsError;
                ErrorMessage = p_copyFromArgs.ErrorMessage;
            }
        }
    }
}
