namespace Tactics
{
    /// <summary>
    /// App.xaml にতする相界ワク。
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
