namespace GalraVia.SharedModels {
    /// <summary>
    /// Holds three public int fields; no validation, and each defaults to zero.
    /// </summary>
    public class ErrorReactionData {
        public int ErrorId;
        public int Reaction;
        public int AutoAck;
    }
}
