using UnityEngine.Scripting;

/// <summary>
/// This script provides the unique key for a Vuforia App license.
/// </summary>
public class VuforiaLicense
{
    /// <summary>
    /// Vuforia App License key for Unity.
    /// NOTE: An App License is obtained at https://developer.vuforia.com/vui/develop/licenses.
    /// NOTE: This script should not be included in the web app's package.
    /// </summary>
    private const string license = "YOUR_VUFORIA_LICENSE_KEY";

    /// <summary>
    /// [Preserve] keeps code stripping from removing this private method, which nothing in this
    /// class calls.
    /// </summary>
    [Preserve]
    private static string GetLicenseKey()
    {
        return license;
    }
}
