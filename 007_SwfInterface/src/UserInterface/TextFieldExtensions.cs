using Ixtarex.Engine;
using Ixtarex.Util;
using SwfInterface;
using System;

namespace UserInterface
{
	public static class TextFieldExtensions
	{
		public static void Truncate(this SwfTextfield tf)
		{
			Truncate (tf.RawTextField);
		}

		/// <summary>
		/// Removes characters until the text fits with a 5-pixel margin. Multiline fields are
		/// checked by height, single-line fields by width.
		/// </summary>
		public static void Truncate(this CSTextfield tf)
		{
			bool doTruncate = false;
			if (tf.Multiline) {
				while (tf.TextHeight + 5.0f > tf.Height) {
					RemoveLastChar(tf);
					doTruncate = true;
				}
			} else {
				while (tf.TextWidth + 5.0f > tf.Width) {
					RemoveLastChar(tf);
					doTruncate = true;
				}
			}

			if(doTruncate) {
				//BAD HACK. For some reason htmlText is not updating with the correct value
				tf.HtmlText = tf.HtmlText.Truncate(tf.HtmlText.Length - 2) + "...";
			}
		}

		private static void RemoveLastChar(this CSTextfield tf) {
			// If you end up in and infinite loop then somebody changed CSTextfield.
			if (tf.HtmlText.EndsWith(">") && tf.HtmlText.Contains("<"))
				//CSTextField has issue returning property by property. Returning tf.HtmlText passes the buggy HTML tags inside and so it renders "<font>" instead
				tf.HtmlText = tf.HtmlText.Remove(tf.HtmlText.LastIndexOf("<"));
			else
				tf.HtmlText = tf.HtmlText.Remove(tf.HtmlText.Length - 1);
		}


	}
}
