namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Tells a search that a newer one has started: each search takes a token with Create, and
    /// when its answer arrives, Check says whether that token is still the latest.
    /// </summary>
    public class SearchState
    {
        public class StateObject
        {
        }

        private StateObject latest;

        public StateObject Create()
        {
            var state = new StateObject();
            System.Threading.Volatile.Write(ref latest, state);
            return state;
        }

        public bool Check(StateObject state)
        {
            return ReferenceEquals(System.Threading.Volatile.Read(ref latest), state);
        }
    }
}
