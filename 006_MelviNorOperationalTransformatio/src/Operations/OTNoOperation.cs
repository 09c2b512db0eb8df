/*
 * An operation that does nothing: Apply is the inherited empty method, transforming against it
 * returns the remote unchanged, and all instances compare equal, so results can be tested against
 * NOOPERATION with Equals.
 */
namespace MelviNor.OperationalTransformation.Operations
{
    public class OTNoOperation: OTOperation
    {
        private OTNoOperation ()
        {
        }

        public override string ToString()
        {
            return "N";
        }

        public override OTOperation Transform(OTOperation remoteOperation, bool isClientOperation)
        {
            return remoteOperation;
        }

        public override bool Equals(object obj)
        {
            return obj is OTNoOperation;
        }

        public override int GetHashCode()
        {
            return typeof(OTNoOperation).GetHashCode();
        }

        /// <summary>
        /// The singleton instance
        /// </summary>
        public static readonly OTNoOperation NOOPERATION = new OTNoOperation();
    }
}
