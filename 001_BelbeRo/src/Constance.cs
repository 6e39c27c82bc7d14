/*
 * Holds fixed values for BelbeRo: a compile-time tag name, the default profile name and a list of
 * assembly names. The two strings are constants, but the assembly list is a readonly instance
 * field.
 */
namespace BelbeRo
{
    /// <summary>
    /// Constants value used by BelbeRo
    /// </summary>
    internal class Constance
    {
        /// <summary>
        /// Because this is a const, its value is built into every assembly that refers to it when
        /// that assembly is compiled.
        /// </summary>
        public const string DEBUG_NAME = "[BelbeRo]";

        /// <summary>
        /// InputProfile uses this as the starting value of its serialized name field. It matches
        /// the fileName literal in InputProfile's CreateAssetMenu attribute, but the two values are
        /// not linked.
        /// </summary>
        public const string DEFAULT_PROFILE_NAME = "New Input Profile";

        /// <summary>
        /// This is the list of Asssembly a <see cref="InputActionTriggerAttribute"/> class is allowed to extract from
        /// </summary>
        public readonly string[] ASSEMBLY_WHITE_LIST =
        {
            @"mscorlib
            UnityEngine
            UnityEngine.AIModule
            UnityEngine.ARModule
            UnityEngine.AccessibilityModule
            UnityEngine.AndroidJNIModule
            UnityEngine.AnimationModule
            UnityEngine.AssetBundleModule
            UnityEngine.AudioModule
            UnityEngine.ClothModule
            UnityEngine.ClusterInputModule
            UnityEngine.ClusterRendererModule
            UnityEngine.CoreModule
            UnityEngine.CrashReportingModule
            UnityEngine.DSPGraphModule
            UnityEngine.DirectorModule
            UnityEngine.GameCenterModule
            UnityEngine.GridModule
            UnityEngine.HotReloadModule
            UnityEngine.IMGUIModule
            UnityEngine.ImageConversionModule
            UnityEngine.InputModule
            UnityEngine.InputLegacyModule
            UnityEngine.JSONSerializeModule
            UnityEngine.LocalizationModule
            UnityEngine.ParticleSystemModule
            UnityEngine.PerformanceReportingModule
            UnityEngine.PhysicsModule
            UnityEngine.Physics2DModule
            UnityEngine.ProfilerModule
            UnityEngine.ScreenCaptureModule
            UnityEngine.SharedInternalsModule
            UnityEngine.SpriteMaskModule
            UnityEngine.SpriteShapeModule
            UnityEngine.StreamingModule
            UnityEngine.SubstanceModule
            UnityEngine.SubsystemsModule
            UnityEngine.TLSModule
            UnityEngine.TerrainModule
            UnityEngine.TerrainPhysicsModule
            UnityEngine.TextCoreModule
            UnityEngine.TextRenderingModule
            UnityEngine.TilemapModule
            UnityEngine.UIModule
            UnityEngine.UIElementsModule
            UnityEngine.UNETModule
            UnityEngine.UmbraModule
            UnityEngine.UnityAnalyticsModule
            UnityEngine.UnityConnectModule
            UnityEngine.UnityTestProtocolModule
            UnityEngine.UnityWebRequestModule
            UnityEngine.UnityWebRequestAssetBundleModule
            UnityEngine.UnityWebRequestAudioModule
            UnityEngine.UnityWebRequestTextureModule
            UnityEngine.UnityWebRequestWWWModule
            UnityEngine.VFXModule
            UnityEngine.VRModule
            UnityEngine.VehiclesModule
            UnityEngine.VideoModule
            UnityEngine.WindModule
            UnityEngine.XRModule
            UnityEditor
            System.Core
            System
            Unity.CompilationPipeline.Common
            UnityEditor.VR
            UnityEditor.Graphs
            UnityEditor.WindowsStandalone.Extensions
            SyntaxTree.VisualStudio.Unity.Bridge
            Unity.Timeline.Editor
            Unity.VSCode.Editor
            Unity.TextMeshPro.Editor
            UnityEngine.UI
            Unity.Timeline
            Unity.CollabProxy.Editor
            UnityEditor.TestRunner
            UnityEngine.TestRunner
            Unity.Rider.Editor
            Unity.TextMeshPro
            UnityEditor.UI
            nunit.framework
            System.Xml
            System.Data
            System.Xml.Linq
            SyntaxTree.VisualStudio.Unity.Messaging
            netstandard
            Unity.Cecil
            Unity.SerializationLogic
            ExCSS.Unity
            Unity.Legacy.NRefactory"
        };
    }
}
