/*
 * Declares the counter's three operating modes and three FPS severity levels, both stored as
 * bytes.
 */
namespace CodeStage.AdvancedFPSCounter
{
    public enum OperationMode : byte { Disabled, Background, Normal }

    public enum FPSLevel : byte { Normal, Warning, Critical }
}
