/*
 * Turns step names received as strings into GuestRequiredSteps values, keeping their order.
 */
using System.Collections.Generic;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class GuestRequiredStepsList
    {
        const string InputEmailAddress = "inputemailaddress";
        const string InputGuestName = "inputguestname";
        public List<GuestRequiredSteps> GuestRequiredSteps = new List<GuestRequiredSteps>();
        /// <summary>
        /// Matching is case-insensitive through ToLower, so "InputGuestName" becomes
        /// "inputguestname" and maps to InputGuestName. Unknown names are skipped, repeats are
        /// added again, and a null list or null entry throws.
        /// </summary>
        public GuestRequiredStepsList(List<string> steps)
        {
            foreach (var step in steps)
            {
                switch (step.ToLower())
                {
                    case InputEmailAddress:
                        this.GuestRequiredSteps.Add(Model.GuestRequiredSteps.InputEmailAddress);
                        break;
                    case InputGuestName:
                        this.GuestRequiredSteps.Add(Model.GuestRequiredSteps.InputGuestName);
                        break;
                }
            }
        }
    }
}
