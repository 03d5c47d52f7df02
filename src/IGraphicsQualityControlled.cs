/// <summary>
/// declares the methods that need to be implemented to adjust to the current graphics quality.
/// the GraphicsQualityMonitor will call these methods when the global graphics quality changes.
/// </summary>
public interface IGraphicsQualityControlled
{
    /// <returns>
    /// the highest quality level this component can handle. 
    /// (0-indexed array length). use the lowest number possible to not waste cycles. if no quality control is implemented use -1
    /// </returns>
    int getMaxQuality ();

    /// <summary>
    /// callback when quality level changes
    /// </summary>
    void QualityChanged (int qualityLevel);

    /// <summary>
    /// callback when quality level changes
    /// </summary>
    void ShaderQualityChanged (int lodLevel);

    /// <summary>
    /// called during level unload to free up ressources.
    /// </summary>
    void Disable ();
}
