// Stand-in for the Syncfusion.Maui.Core package, which is not served here. MauiProgram calls only
// ConfigureSyncfusionCore, and no page uses a Syncfusion control, so it hands the builder back.
using Microsoft.Maui.Hosting;

namespace Syncfusion.Maui.Core.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
}
