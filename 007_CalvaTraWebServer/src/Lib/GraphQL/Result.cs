namespace CalvaTra.WebServer.Lib.GraphQL
{
    /// <summary>
    /// The payload of a mutation that only reports whether it succeeded.
    /// </summary>
    public class Result
    {
        public Result(bool success)
        {
            Success = success;
        }

        public bool Success { get; }

        public static Result Ok() => new Result(true);

        public static Result NotOk() => new Result(false);
    }
}
