// Stand-in for the GetJar SDK's Response: the base class of the answers the SDK hands back.
namespace GetJar.Android.SDK.Unity.Response
{
	public class Response
	{
	}
}
