/*
 * Checks a space-separated arithmetic formula and computes a trial value for it, using an argument
 * stack and an operator stack. Validate first has Tokenizer split the model's Formula into tokens,
 * then walks them with GetFirstToken and GetNextToken. Numbers and symbols go onto the argument
 * stack, and operators and "(" onto the operator stack. Operators are reduced as they arrive by
 * PushOperator, a ")" by ReduceExpression, and whatever remains by EvaluateExpression, each
 * reduction going through BinaryOperation. ReduceExpression shares the token cursor with Validate
 * and may consume further ")" tokens itself; the first error met is returned as a message, and an
 * empty string means the formula was accepted.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    internal class FormulaParser
    {
        #region Fields

        /// <summary>
        /// Source of the formula text; only its Formula string is read, by Tokenizer.
        /// </summary>
        private FormulaModel _model;
        /// <summary>
        /// Position of the current token in _tokens. Both Validate's walk and ReduceExpression
        /// advance it, so a ")" consumed inside a reduce is skipped by the walk's next
        /// GetNextToken.
        /// </summary>
        private int _tokenIndex;
        /// <summary>
        /// Tokens in formula order, filled by Tokenizer and read by index.
        /// </summary>
        private List<Token> _tokens = new List<Token>();
        /// <summary>
        /// Pending operators and unmatched "(" tokens, the most recently seen on top.
        /// </summary>
        private Stack<Token> _operatorStack = new Stack<Token>();
        /// <summary>
        /// Operand values waiting to be combined; each reduction pops two and pushes back one
        /// NUMBER token holding the result.
        /// </summary>
        private Stack<Token> _argumentsStack = new Stack<Token>();
        /// <summary>
        /// Templates matched by exact text; the same instance is added to _tokens for every
        /// occurrence, so operator tokens are shared between positions.
        /// </summary>
        private List<Token> _operators;
        private List<Token> _parenthesis;

        #endregion

        #region Constructor

        public FormulaParser(FormulaModel model)
        {
            // Higher Precedence binds tighter: "*" and "/" (2) are applied before "+" and "-" (1).
            _operators = new List<Token>
            {
                new Token
                {
                    Type = TokenType.OPERATOR,
                    Text = "+",
                    Precedence = 1,
                },

                new Token
                {
                    Type = TokenType.OPERATOR,
                    Text = "-",
                    Precedence = 1,
                },

                new Token
                {
                    Type = TokenType.OPERATOR,
                    Text = "*",
                    Precedence = 2,
                },

                new Token
                {
                    Type = TokenType.OPERATOR,
                    Text = "/",
                    Precedence = 2
                }
            };

            // Parentheses get no Precedence, so theirs is the int default 0, below every operator;
            // this is what halts PushOperator's reduction at a stacked "(".
            _parenthesis = new List<Token>
            {
                new Token
                {
                    Type = TokenType.PARENTHESIS,
                    Text = "(",
                },

                new Token
                {
                    Type = TokenType.PARENTHESIS,
                    Text = ")",
                }
            };

            _model = model;
        }

        #endregion

        #region Properties

        public FormulaModel FormulaModel
        {
            get { return _model; }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the current formula
        /// </summary>
        public string Validate(out double iValue)
        {
            // iValue stays 0 unless exactly one argument is left at the end. An empty or all-space
            // formula yields no tokens, so nothing is pushed and the method returns an empty
            // message with iValue 0.
            iValue = 0;
            string message = string.Empty;

            // Tokenizing stops at the first unrecognized piece, and its message is returned before
            // any evaluation.
            message = Tokenizer();

            if (message.Length > 0)
            {
                return message;
            }

            var token = GetFirstToken();
            while (token != null)
            {
                // A ")" reduces back to its matching "(". An operator may first reduce stacked
                // work that binds at least as tightly. Numbers and symbols go onto the argument stack.
                if (IsRightParenthesis(token))
                {
                    // A failed reduce stops the walk; the remaining tokens are not examined and
                    // EvaluateExpression is skipped.
                    message = ReduceExpression();

                    if (message.Length > 0)
                    {
                        break;
                    }
                }
                else if (IsLeftParenthesis(token))
                {
                    _operatorStack.Push(token);
                }
                else if (IsOperator(token))
                {
                    PushOperator(token);
                }
                else
                {
                    _argumentsStack.Push(token);
                }

                // Returns null past the end, which ends the loop; a reduce may already have moved
                // the cursor over extra ")" tokens.
                token = GetNextToken();
            }

            if (message.Length == 0)
            {
                message = EvaluateExpression();
            }

            // Reached whether or not a message is set: for "2 +", one argument and the "+" remain,
            // so the message reports a missing operand or operator while iValue is still set to 2.
            if (_argumentsStack.Count == 1)
            {
                Token finalToken = _argumentsStack.Pop();
                iValue = finalToken.Value;
            }

            return message;
        }

        #endregion

        #region Tokenization

        /// <summary>
        /// Resets the cursor to 0 and returns the first token, or null when there are none.
        /// </summary>
        private Token GetFirstToken()
        {
            Token token = null;
            _tokenIndex = 0;

            if (_tokens.Count > 0)
            {
                token = _tokens[0];
            }

            return token;
        }

        /// <summary>
        /// Each piece is tried in turn as operator, parenthesis, "{n}" symbol, int and double, so
        /// "-3" written as one piece is a negative number, while "- 3" is an operator followed by
        /// 3.
        /// </summary>
        private string Tokenizer()
        {
            string message = string.Empty;
            // Every number, symbol, operator and parenthesis must be separated by spaces. A piece
            // that matches no rule, such as "2+3" or "abc", is reported; the empty pieces left by
            // doubled spaces are skipped.
            string[] tokens = _model.Formula.Split(' ');

            for (int i = 0; i < tokens.Length; i++)
            {
                string token = tokens[i];
                Token operatorToken;

                operatorToken = IsOperator(token);

                if (operatorToken != null)
                {
                    _tokens.Add(operatorToken);
                    continue;
                }

                Token parToken;

                parToken = IsParenthesis(token);

                if (parToken != null)
                {
                    _tokens.Add(parToken);
                    continue;
                }

                int outValue;
                double doubleValue;

                // A symbol is braces around an integer, such as "{12}" or "{-1}". Its Value is
                // fixed at 1, so "{12} * 4" evaluates to 4; braces around anything else, like
                // "{a}", fail every check and are reported.
                if (token.StartsWith("{") && token.EndsWith("}") &&
                    int.TryParse(token.Substring(1, token.Length - 2), out outValue))
                {
                    _tokens.Add(new Token
                    {
                        Text = token,
                        Value = 1,
                        Type = TokenType.SYMBOL,
                    });
                }
                else if (int.TryParse(token, out outValue))
                {
                    _tokens.Add(new Token
                    {
                        Value = outValue,
                        Type = TokenType.NUMBER,
                    });
                }
                else if (double.TryParse(token, out doubleValue))
                {
                    _tokens.Add(new Token
                    {
                        Value = doubleValue,
                        Type = TokenType.NUMBER,
                    });
                }
                else if (token.Length > 0)
                {
                    message = string.Format("Unrecognized token '{0}'", token);
                    break;
                }
            }

            return message;
        }

        /// <summary>
        /// Advances the cursor and returns the token there, or null once it passes the last token.
        /// </summary>
        private Token GetNextToken()
        {
            Token token = null;

            _tokenIndex++;

            if (_tokenIndex < _tokens.Count)
            {
                token = _tokens[_tokenIndex];
            }

            return token;
        }

        /// <summary>
        /// Returns the token after the cursor without moving it, or null at the end;
        /// ReduceExpression uses it to decide whether to consume a following ")".
        /// </summary>
        private Token PeekNextToken()
        {
            Token token = null;

            if (_tokenIndex + 1 < _tokens.Count)
            {
                token = _tokens[_tokenIndex + 1];
            }

            return token;
        }

        #endregion

        #region Token Type Check

        private bool IsLeftParenthesis(Token token)
        {
            return (token != null && token.Type == TokenType.PARENTHESIS && token.Text == "(");
        }

        /// <summary>
        /// Accepts null, which ReduceExpression passes when no token follows, and returns false for
        /// it.
        /// </summary>
        private bool IsRightParenthesis(Token token)
        {
            return (token != null && token.Type == TokenType.PARENTHESIS && token.Text == ")");
        }

        /// <summary>
        /// Expects a non-null token; Validate calls it only inside its walk, where the token is
        /// never null.
        /// </summary>
        private bool IsOperator(Token token)
        {
            return (token.Type == TokenType.OPERATOR);
        }

        /// <summary>
        /// Returns the shared _parenthesis template whose Text equals text exactly, or null.
        /// </summary>
        private Token IsParenthesis(string text)
        {
            Token tokenToReturn = null;

            for (int i = 0; i < _parenthesis.Count; i++)
            {
                Token token = _parenthesis[i];

                if (token.Text == text)
                {
                    tokenToReturn = token;
                }
            }

            return tokenToReturn;
        }

        /// <summary>
        /// Same lookup against _operators; this overload is chosen when the argument is a string.
        /// </summary>
        private Token IsOperator(string text)
        {
            Token tokenToReturn = null;

            for (int i = 0; i < _operators.Count; i++)
            {
                Token token = _operators[i];

                if (token.Text == text)
                {
                    tokenToReturn = token;
                }
            }

            return tokenToReturn;
        }

        #endregion

        #region Expression Operations

        /// <summary>
        /// Stacked work is reduced one operator at a time while the top operator binds at least as
        /// tightly, so operators of equal precedence are applied left to right.
        /// </summary>
        private void PushOperator(Token op)
        {
            // For "2 - 3 + 4", at "+" the stacked "-" has equal precedence 1 and two arguments
            // wait, so 2 - 3 = -1 is pushed back before "+" is stacked, and the result is 3. For
            // "2 + 3 * 4", "*" outranks "+", nothing is reduced, and EvaluateExpression later
            // gives 3 * 4 = 12, then 2 + 12 = 14. The loop condition ensures BinaryOperation has
            // two arguments and an operator.
            while (_argumentsStack.Count > 1 && TopOperatorHasHigherPrecedenceThan(op))
            {
                Token argument;
                BinaryOperation(out argument);
                _argumentsStack.Push(argument);
            }

            _operatorStack.Push(op);
        }

        /// <summary>
        /// True when the top operator's precedence is at least op's, equal included; an empty stack
        /// or a "(" on top, with precedence 0, gives false.
        /// </summary>
        private bool TopOperatorHasHigherPrecedenceThan(Token op)
        {
            bool higher = false;

            if (_operatorStack.Count > 0)
            {
                Token topOperator = _operatorStack.Peek();
                if (topOperator != null && topOperator.Precedence >= op.Precedence)
                {
                    higher = true;
                }
            }

            return higher;
        }

        /// <summary>
        /// Pops the right operand first, then the left, then the operator, so arg1 - arg2 keeps
        /// formula order. With fewer than two arguments or no operator, nothing is popped and an
        /// error message is returned with a null token.
        /// </summary>
        private string BinaryOperation(out Token token)
        {
            string message = string.Empty;
            if (_argumentsStack.Count < 2 || _operatorStack.Count == 0)
            {
                token = null;
                return "Missing operand or operator";
            }
            Token arg2 = _argumentsStack.Pop();
            Token arg1 = _argumentsStack.Pop();
            Token op = _operatorStack.Pop();

            token = new Token
            {
                Type = TokenType.NUMBER,
            };

            switch (op.Text)
            {
                case "+":
                    token.Value = arg1.Value + arg2.Value;
                    break;

                case "-":
                    token.Value = arg1.Value - arg2.Value;
                    break;

                case "*":
                    token.Value = arg1.Value * arg2.Value;
                    break;

                case "/":
                    // Double division: dividing by 0 yields infinity or NaN instead of an
                    // exception, so "1 / 0" validates.
                    token.Value = arg1.Value / arg2.Value;
                    break;
            }

            return message;
        }

        /// <summary>
        /// Reduces until a "(" is removed from the operator stack or a stack runs out, then pushes
        /// the result back as an argument. Running out before a "(" is removed is reported.
        /// </summary>
        private string ReduceExpression()
        {
            string message = string.Empty;
            bool present = false;

            // Each pass applies one stacked operator, or takes the bare argument when "(" is on
            // top, and pushes the result back. For "( 1 + 2 * 3 )" the first pass gives 2 * 3 = 6,
            // the second gives 1 + 6 = 7 and removes the "(", ending the loop with 7 on the
            // argument stack.
            do
            {
                Token argument;
                // Covers a ")" with nothing stacked, as in "2 )".
                if (_operatorStack.Count == 0)
                {
                    message = "Missing opening parenthesis";
                    break;
                }
                Token op = _operatorStack.Peek();

                if (IsLeftParenthesis(op))
                {
                    // An empty pair "( )" leaves no operand to take.
                    if (_argumentsStack.Count == 0)
                    {
                        message = "Missing operand";
                        break;
                    }
                    argument = _argumentsStack.Pop();
                }
                else
                {
                    message = BinaryOperation(out argument);
                }

                if (message.Length > 0)
                {
                    break;
                }

                // Once this pass's operator is applied, a "(" now on top matches the ")" that
                // started the reduce.
                if (_operatorStack.Count > 0 && IsLeftParenthesis(_operatorStack.Peek()))
                {
                    _operatorStack.Pop();
                    present = true;
                }

                // Each ")" that follows directly is consumed here and must match another "(" on
                // the operator stack. For "( ( 5 ) )", the inner ")" triggers the reduce and the
                // outer one is consumed here. While an operator is on top, as in
                // "( 2 * ( 3 ) )", the ")" is left for its own reduce.
                Token nextToken = PeekNextToken();

                while (IsRightParenthesis(nextToken) &&
                       (_operatorStack.Count == 0 || IsLeftParenthesis(_operatorStack.Peek())))
                {
                    // Advances the shared cursor, so Validate's walk will not see this ")" again.
                    GetNextToken();

                    if (_operatorStack.Count > 0 && IsLeftParenthesis(_operatorStack.Peek()))
                    {
                        _operatorStack.Pop();
                        nextToken = PeekNextToken();
                    }
                    else
                    {
                        message = "Missing opening parenthesis";
                        return message;
                    }
                }

                // Pushed back even after the "(" is removed, so the bracketed value becomes an
                // ordinary argument.
                _argumentsStack.Push(argument);

            } while (!present && _argumentsStack.Count > 0 && _operatorStack.Count > 0);

            // For "2 + 3 )", the sum is reduced, the operator stack empties without a "(" being
            // found, and that is reported here.
            if (message.Length == 0 && !present)
            {
                message = "Missing opening parenthesis";
            }

            return message;
        }

        /// <summary>
        /// Any "(" still stacked, checked from top to bottom, is reported first. The remaining
        /// operators are then applied from the top down, which keeps the right order because
        /// PushOperator only stacks an operator above one that binds less tightly.
        /// </summary>
        private string EvaluateExpression()
        {
            string message = string.Empty;

            foreach (Token stacked in _operatorStack)
            {
                if (IsLeftParenthesis(stacked))
                {
                    message = "Unclosed left parenthesis";
                    return message;
                }
            }

            // Two arguments with no operator left, as in "2 3", make BinaryOperation fail and end
            // the loop with its message.
            while (_argumentsStack.Count > 1)
            {
                Token token;
                message = BinaryOperation(out token);

                if (message.Length > 0)
                {
                    break;
                }

                _argumentsStack.Push(token);
            }

            // An operator left without enough arguments, as in "2 +" or "- 3", is reported here.
            if (message.Length == 0 && _operatorStack.Count > 0)
            {
                message = "Missing operand or operator";
            }

            return message;
        }

        #endregion

        #region Token implementation

        private enum TokenType
        {
            OPERATOR,
            PARENTHESIS,
            SYMBOL,
            NUMBER
        }

        /// <summary>
        /// Text is set for operators, parentheses and symbols; Value for numbers, symbols (1) and
        /// reduction results; Precedence matters only for operators.
        /// </summary>
        private class Token
        {
            public TokenType Type { get; set; }
            public int Precedence { get; set; }
            public string Text { get; set; }
            public double Value { get; set; }
        }

        #endregion
    }
}
