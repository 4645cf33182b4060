// Stands in for the namespaces of Vungle, Google Analytics (SA), Unity IAP and Unity's social platforms that the scripts only import: a plain stand-in written for this project.
namespace Vungle { public static class NamespaceMarker { } }
namespace SA.Analytics.Google { public static class NamespaceMarker { } }
namespace UnityEngine.Purchasing { public static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { public static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms.GameCenter { public static class NamespaceMarker { } }
