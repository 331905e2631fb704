/*
 * Keeps an operation code as received and turns a result code string into readable text. Only "0"
 * sets Success to true; "1" to "5" map to fixed error texts, and any other string, null included,
 * falls to the default and yields "Unknown error".
 */
namespace UI.Core.Communication
{
    public class SimOperationInfo
    {

        /// <summary>
        /// Strings hold received information
        /// </summary>
        public string OperationCode { get; private set; }
        public string Result { get; private set; }
        public bool Success { get; private set; }

        public SimOperationInfo(string operationCode, string resultCode)
        {
            OperationCode = operationCode;
            // Success starts false so that every case but "0" leaves it false without setting it
            // again.
            Success = false;

            switch (resultCode)
            {
                case "0":
                    Result = "Success";
                    Success = true;
                    break;
                case "1":
                    Result = "Bad arguments";
                    break;
                case "2":
                    Result = "Modem not ready can’t do requested operation";
                    break;
                case "3":
                    Result = "Operation error";
                    break;
                case "4":
                    Result = "Operation timeout";
                    break;
                case "5":
                    Result = "File System error";
                    break;
                default:
                    Result = "Unknown error";
                    break;

            }
        }
    }
}
