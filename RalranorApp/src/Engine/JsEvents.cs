namespace Ralranor.Engine
{
    /// <summary>
    /// The names of the events the app injects into the page (NativeFuncs['EventInjected'] with
    /// {'id': name}); the members are spelt as the page receives them.
    /// </summary>
    public enum JsEvents
    {
        validLanguageChange,
        keyboardOpen,
        keyboardClosed,
        newSimulation,
        presentersReset,
        filterHappened,
        calculationModelChanged,
        hardwareBackButtonClicked
    }
}
