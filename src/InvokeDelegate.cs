namespace DTM5700IS.Ui
{
    /// <summary>
    /// The invoke delegate.
    /// </summary>
     internal delegate void InvokeDelegate();
}
