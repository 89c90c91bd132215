namespace SS.Scene
{
    /// <summary>
    /// What a scene is opened with; OnShown and OnHidden are told when it shows and hides.
    /// </summary>
    public class Data
    {
        public delegate void CallbackDelegate(Controller controller);

        public Data()
        {
        }

        public Data(CallbackDelegate onShown, CallbackDelegate onHidden)
        {
            OnShown = onShown;
            OnHidden = onHidden;
        }

        public CallbackDelegate OnShown { get; set; }

        public CallbackDelegate OnHidden { get; set; }
    }
}
