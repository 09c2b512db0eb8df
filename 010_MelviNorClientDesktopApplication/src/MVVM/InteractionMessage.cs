namespace MelviNor.Client.Desktop.Application.MVVM
{
    /// <summary>
    /// What is asked (Body) and the answer given (Response).
    /// </summary>
    public class InteractionMessage
    {
        public InteractionMessage(object body)
        {
            Body = body;
        }

        public object Body { get; private set; }

        public object Response { get; set; }
    }
}
