/*
 * Builds a tag badge: a 146x28 background bitmap with a white, centered, upper-cased text field on
 * top. The label comes from the tag's LocId, or from its raw Tag when LocId is empty.
 */
using SwfInterface;
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using static UserInterface.TagUtils.TagData;

namespace UserInterface
{
    public class TagClip : DisplayObjectContainer
    {
        public CSBitmap BG
        {
            get;
            private set;
        }
        public CSTextfield TF
        {
            get;
            private set;
        }

        public TagClip(TagUtils.TagData data) : this(String.IsNullOrEmpty(data.LocId) ? data.Tag : data.LocId, data.Image)
        {
        }

        public TagClip(string locId, string path)
        {
            BG = new CSBitmap(path, 146, 28);
            // With height 32 and Y -7, the text field spans from 7 above the background's top to
            // 25 below it.
            TF = new CSTextfield(18, "Montserrat-SemiBold", 0xffffff) { Width = BG.Width, Height = 32, Y = -7, AntiSpillType = AntiSpillType.None, IsUpperCase = true };
            AddChild(BG);
            AddChild(TF);
            SetText(locId);
        }

        public void SetText(string text)
        {
            // Alignment is reapplied on every call, before the new text is set.
            TF.Align = TextFormatAlign.Center;
            TF.SetText(text);
        }

        public void SetBG(string path)
        {
            BG.Path = path;
        }
    }
}
