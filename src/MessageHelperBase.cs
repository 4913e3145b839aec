/*
 * Declares an empty class that has no members.
 */
namespace BJJ.Base.MessageHelper {
	public class MessageHelperBase
	{
	}
}
