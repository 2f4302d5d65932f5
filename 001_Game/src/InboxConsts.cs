/*
 * Layout constants for the inbox screen: the freemium bar height, the mail column's width
 * fraction, the paddings, and the spacing between messages and between their elements.
 */
namespace Game
{
	internal class InboxConsts
	{
		public const float kFreemiumBarHeight = 100;
		public const float kMailWidthPercentage = 0.58f;
		public const float kLeftPadding = 20;
		public const float kRightPadding = 20;
		public const float kTopPadding = 10;
		public const float kBottomPadding = 10;
		public const float kMailMessageBuffer = 20;
		public const float kMailMessageElementBuffer = 5;
		
		public InboxConsts(){}
	}
}
