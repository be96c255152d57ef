/*
 * Lets user-written expressions validate boards. ConfigureInterpreter exposes the validation
 * context as "context" and the board model as "board" to those expressions.
 */
using CalvaTra.Core.Modules.Configuration.Validation.Validators;
using DynamicExpresso;

namespace CalvaTra.Lumber.Validation.Validators
{
    [UserDefinedField]
    public class UserDefinedValidator : UserDefinedValidatorBase<BoardValidate, BoardValidationContext>
    {
        protected override void ConfigureInterpreter(Interpreter interpreter, BoardValidate data, BoardValidationContext context, string field)
        {
            interpreter.SetVariable("context", context);
            interpreter.SetVariable("board", data);
        }
    }
}
