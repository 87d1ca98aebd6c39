/*
 * Holds one fixed string per instance; only ToString exposes it to callers.
 */
namespace Mesa {
    public abstract class StringEnum {
        string Value { get; }

        protected StringEnum(string value) {
            this.Value = value;
        }

        public override string ToString() {
            return this.Value;
        }
    }
}
