namespace BackOfficeSDK
{
    internal class OverlayNavigation
    {
        private readonly OverlayController _overlay;

        private IOverlayState _state;

        public OverlayNavigation(OverlayController overlay)
        {
            _overlay = overlay;
        }

        public void Start(IOverlayState initialState)
        {
            _state = initialState;
            _state.OnEnterState(_overlay);
        }

        /// <summary>
        /// The next state enters only after the current one resolves its exit promise, so an exit
        /// animation finishes before the new windows open. The state is swapped at once, and it
        /// enters only if no later transition or Stop has replaced it by then.
        /// </summary>
        public void Transition(IOverlayState nextState)
        {
            _state.OnExitState();
            IPromise exitPromise = _state.GetExitPromise();

            _state = nextState;
            exitPromise
                .Done(() =>
                {
                    if (_state == nextState)
                    {
                        nextState.OnEnterState(_overlay);
                    }
                });
        }

        /// <summary>
        /// Exit hooks run but the exit promise is not awaited, because the canvas closes right
        /// after.
        /// </summary>
        public void Stop()
        {
            _state.OnExitState();
            _state = null;
        }
    }
}
