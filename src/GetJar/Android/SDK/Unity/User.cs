/*
 * Declares an empty User class with no fields or methods.
 */
using GetJar.Android.SDK.Unity;

namespace GetJar.Android.SDK.Unity {
	public class User {

	}
}
