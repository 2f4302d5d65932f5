/*
 * Wraps a GridField<T> as a component and converts it to and from text. The SerializationData
 * getter writes the field's bounds, the type name and run-length encoded value names; the setter
 * reads that form and two plain forms, one of integers and one of value names. Each reader fills
 * the cells row by row from the minimum corner, between BeginUpdate and EndUpdate, so the field
 * batches the whole refill. Text assigned before creation is held and applied in OnCreate, and
 * changes to the field after creation mark SerializationData as overridden.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class GridFieldComponent<T> : Component
    {
        public event EventHandler ClassesRefreshed;

        public string GridTexture { get; set; } = "3d/Objects/Textures/DefaultGrid.png";

        public string GridEmptyTexture { get; set; } = "3d/Objects/Textures/DefaultGridEmpty.png";

        /// <summary>
        /// Holds the text assigned before creation until OnCreate parses it.
        /// </summary>
        private string serializationData;
        private GridField<T> field;

        public GridFieldComponent()
        {
            field = new GridField<T>();
            // Subscribed once here; the field instance is never replaced, since Field has no
            // setter.
            field.Changed += field_Changed;

            // Cells are five world units wide unless a derived class sets TileSize.
            TileSize = 5f;
        }

        /// <summary>
        /// Offers every enum value; for any other T it throws NotSupportedException, so derived
        /// classes with a non-enum T must override it.
        /// </summary>
        public virtual T[] Editables
        {
            get
            {
                if (typeof(T).IsEnum == false)
                    throw new NotSupportedException();

                return (T[]) typeof(T).GetEnumValues();
            }
        }

        private void field_Changed(object sender, EventArgs e)
        {
            // Changes made before Created, such as during construction or loading, are not
            // flagged.
            if (Created)
            {
                this.SetPropertyOverriden("SerializationData", true);
            }
        }

        public virtual string GetValueName(T value)
        {
            return StringConvert.ToString(value);
        }

        /// <summary>
        /// Starts from default(T), passes it by ref to StringConvert.TryParseString, and ignores
        /// whether the parse succeeded.
        /// </summary>
        protected virtual T GetValueFromName(string name)
        {
            T value = default(T);
            StringConvert.TryParseString(name, ref value);
            return value;
        }

        public virtual Color GetValueColor(T value)
        {
            // Null or default(T) counts as empty and draws grey; every other value draws white.
            return value == null || value.Equals(default(T)) ? Color.Grey : Color.White;
        }

        public T GetValueAt(Vector2 pos)
        {
            // Floors world coordinates divided by tile size: with TileSize 5, position (-1, 12)
            // gives cell (-1, 2), since flooring rounds negative values down, not toward zero.
            return Field[GameMath.FloorInt(pos.X / TileSize), GameMath.FloorInt(pos.Y / TileSize)];
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Reassigns the stored text now that Created is true, so the setter parses it; when
            // nothing was stored, the null is simply kept.
            SerializationData = serializationData;
        }

        [Browsable(false)]
        public string SerializationData
        {
            get
            {
                // {0} is the type name, {1} to {4} are MinX, MinY, MaxX and MaxY, and {5} is the
                // data.
                string formatEntire =
                    "[GridFieldRLE ({1}, {2}, {3}, {4}) {0}[{5}]]";

                // Each run is written as Item1*Item2, the name*count form the RLE reader splits on
                // the asterisk.
                string data = string.Join(",", Field.Select(X => GetValueName(X)).RunLengthEncode().Select(X => X.Item1 + "*" + X.Item2));

                return string.Format(formatEntire, typeof(T).Name,
                    Field.Bounds.MinX, Field.Bounds.MinY, Field.Bounds.MaxX, Field.Bounds.MaxY, data);
            }
            set
            {
                // The first value assigned before creation is only stored and gets parsed in
                // OnCreate; later values are parsed immediately.
                if (serializationData == null && (!Created || value == null))
                    serializationData = value;
                else
                {
                    Regex regexRle =
                        new Regex(
                            @"\s*\[\s*GridFieldRLE\s+\(\s*(?<MinX>-?[0-9]+)\s*,\s*(?<MinY>-?[0-9]+)\s*,\s*(?<MaxX>-?[0-9]+)\s*,\s*(?<MaxY>-?[0-9]+)\s*\)\s+(?<Type>[a-zA-Z_][a-zA-Z_0-9]*)\s*\[(?<Data>.*)\]\s*\]\s*");
                    Match m = regexRle.Match(value);

                    if (m.Success)
                    {
                        // Turns each name*count entry into a value and a count; empty entries from
                        // stray commas are dropped.
                        Tuple<T, int>[] runLengths =
                            m.Groups["Data"].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(X => X.Split('*')).Select(X => Tuple.Create(GetValueFromName(X[0]),
                                    int.Parse(X[1], CultureInfo.InvariantCulture))).ToArray();

                        int minX = int.Parse(m.Groups["MinX"].Value, CultureInfo.InvariantCulture);
                        int minY = int.Parse(m.Groups["MinY"].Value, CultureInfo.InvariantCulture);
                        int maxX = int.Parse(m.Groups["MaxX"].Value, CultureInfo.InvariantCulture);
                        int maxY = int.Parse(m.Groups["MaxY"].Value, CultureInfo.InvariantCulture);

                        // Begun before Clear and the try so clearing and refilling are batched
                        // together; the finally ends the batch even if a cell assignment throws.
                        BeginUpdate();

                        Field.Clear();
                        try
                        {
                            Field.Reserve(new GridFieldBounds
                                {
                                    MinX = minX,
                                    MaxX = maxX,
                                    MinY = minY,
                                    MaxY = maxY
                                }
                                );

                            // runLengthIndex points at the current run and runLengthRemaining
                            // counts cells already filled from it. Example: data A*2,B*1 with
                            // bounds (0,0) to (2,0): x=0 gets A with count 1; x=1 gets A, count 2
                            // equals the run length, so the index moves to B; x=2 gets B.
                            int runLengthIndex = 0;
                            int runLengthRemaining = 0;

                            // Fills rows in order with x varying fastest, from (minX, minY) to
                            // (maxX, maxY) inclusive.
                            for (int y = 0; y <= maxY - minY; ++y)
                            {
                                for (int x = 0; x <= maxX - minX; ++x)
                                {
                                    Field[x + minX, y + minY] = runLengths[runLengthIndex].Item1;

                                    if (++runLengthRemaining == runLengths[runLengthIndex].Item2)
                                    {
                                        runLengthIndex++;
                                        runLengthRemaining = 0;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            EndUpdate();
                        }

                        return;
                    }

                    Regex regexInt =
                        new Regex(
                            @"\s*\[\s*GridFieldInt\s+\(\s*(?<MinX>-?[0-9]+)\s*,\s*(?<MinY>-?[0-9]+)\s*,\s*(?<MaxX>-?[0-9]+)\s*,\s*(?<MaxY>-?[0-9]+)\s*\)\s+(?<Type>[a-zA-Z_][a-zA-Z_0-9]*)\s*\[(?<Data>.*)\]\s*\]\s*");
                    m = regexInt.Match(value);

                    if (m.Success)
                    {
                        // Integer form: one number per cell, whitespace trimmed.
                        string[] values = m.Groups["Data"].Value.Split(',')
                            .Select(s => s.Trim()).ToArray();

                        int minX = int.Parse(m.Groups["MinX"].Value, CultureInfo.InvariantCulture);
                        int minY = int.Parse(m.Groups["MinY"].Value, CultureInfo.InvariantCulture);
                        int maxX = int.Parse(m.Groups["MaxX"].Value, CultureInfo.InvariantCulture);
                        int maxY = int.Parse(m.Groups["MaxY"].Value, CultureInfo.InvariantCulture);

                        BeginUpdate();

                        Field.Clear();
                        try
                        {
                            Field.Reserve(new GridFieldBounds
                                {
                                    MinX = minX,
                                    MaxX = maxX,
                                    MinY = minY,
                                    MaxY = maxY
                                }
                                );

                            for (int y = 0; y <= maxY - minY; ++y)
                            {
                                for (int x = 0; x <= maxX - minX; ++x)
                                {
                                    // Row-major index with row width maxX - minX + 1; bounds (2,5)
                                    // to (4,6) give width 3, so cell (3,6), at x=1 and y=1, reads
                                    // entry 4.
                                    int v = int.Parse(values[x + (y * (maxX - minX + 1))], CultureInfo.InvariantCulture);
                                    // The parsed int is boxed and then cast to T.
                                    Field[x + minX, y + minY] = (T)(object)v;
                                }
                            }
                        }
                        finally
                        {
                            EndUpdate();
                        }

                        return;
                    }

                    // Name form: one value name per cell, read through StringConvert directly
                    // rather than the virtual GetValueFromName.
                    Regex regexT =
                        new Regex(
                            @"\s*\[\s*GridField\s+\(\s*(?<MinX>-?[0-9]+)\s*,\s*(?<MinY>-?[0-9]+)\s*,\s*(?<MaxX>-?[0-9]+)\s*,\s*(?<MaxY>-?[0-9]+)\s*\)\s+(?<Type>[a-zA-Z_][a-zA-Z_0-9]*)\s*\[(?<Data>.*)\]\s*\]\s*");
                    m = regexT.Match(value);

                    // When none of the three forms matches, the field keeps its current contents.
                    if (m.Success)
                    {
                        string[] values = m.Groups["Data"].Value.Split(',')
                            .Select(s => s.Trim()).ToArray();

                        int minX = int.Parse(m.Groups["MinX"].Value, CultureInfo.InvariantCulture);
                        int minY = int.Parse(m.Groups["MinY"].Value, CultureInfo.InvariantCulture);
                        int maxX = int.Parse(m.Groups["MaxX"].Value, CultureInfo.InvariantCulture);
                        int maxY = int.Parse(m.Groups["MaxY"].Value, CultureInfo.InvariantCulture);

                        BeginUpdate();

                        Field.Clear();
                        try
                        {
                            Field.Reserve(new GridFieldBounds
                                {
                                    MinX = minX,
                                    MaxX = maxX,
                                    MinY = minY,
                                    MaxY = maxY
                                }
                                );

                            for (int y = 0; y <= maxY - minY; ++y)
                            {
                                for (int x = 0; x <= maxX - minX; ++x)
                                {
                                    T v = default(T);
                                    // Each cell starts at default(T) before the parse is
                                    // attempted.
                                    StringConvert.TryParseString(values[x + (y * (maxX - minX + 1))], ref v);
                                    Field[x + minX, y + minY] = v;
                                }
                            }
                        }
                        finally
                        {
                            EndUpdate();
                        }
                    }
                }
            }
        }

        public void BeginUpdate()
        {
            // Raised before forwarding so Updating already reads true while the field begins its
            // batch.
            Updating = true;
            field.BeginUpdate();
        }

        public void EndUpdate()
        {
            // The flag lets only the first EndUpdate after a BeginUpdate reach the field; further
            // calls do nothing.
            if (Updating)
            {
                Updating = false;
                field.EndUpdate();
            }
        }

        /// <summary>
        /// Lets derived classes tell listeners of ClassesRefreshed that their value classes
        /// changed.
        /// </summary>
        protected void OnRefreshClasses()
        {
            if(ClassesRefreshed != null)
                ClassesRefreshed(this, EventArgs.Empty);
        }

        public GridField<T> Field
        {
            get { return field; }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public float TileSize
        {
            get;
            protected set;
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public virtual bool Editable { get { return true; } }

        public bool Updating { get; private set; }
    }
}
