/*
 * Tags a class with one swf asset file name; it can be applied only once per class and is not
 * inherited by subclasses.
 */
using System;

namespace UserInterface
{
    [AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class SwfAssetAttribute : Attribute
    {
        public string Filename { get; private set; }

        public SwfAssetAttribute (string filename)
        {
            Filename = filename;
        }
    }
}
