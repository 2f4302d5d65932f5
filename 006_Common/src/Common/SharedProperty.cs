namespace Common {
    /// <summary>
    /// Trick to reference value between systems. Initialize once, capture anywhere.
    /// </summary>
    /// <typeparam name="T">May be primitive or any other object that is reference based</typeparam>
    public class SharedProperty<T> {
        /// <summary>
        /// Holds one value that several systems read and write through the same instance. For value
        /// types, everyone must share this wrapper rather than copying Value out of it.
        /// </summary>
        public T Value { get; set; }

        public SharedProperty() { }

        public SharedProperty(T value) {
            Value = value;
        }
    }
}
