// Stand-in for the UnityEngine.SocialPlatforms namespace (Unity is not present): a file imports it and uses none of its types.
namespace UnityEngine.SocialPlatforms { }
