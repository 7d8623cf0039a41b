/*
 * Evaluates an infix arithmetic string to a float in two passes. A shunting-yard pass turns it
 * into a postfix queue using a token stack, and a second pass evaluates that queue on a float
 * stack. Numbers are found by growing a substring for as long as float.TryParse still accepts it.
 * Cal applies the four basic operators and Precedence ranks operators for the first pass.
 */
using System.Collections.Generic;

namespace Assets.Code.Tool
{
    class Arithmetic
    {
        public static float CAl(string Expression)// 计算公式，其中 Expression表示输入的中缀表达式，如：1+3、2*（3+4）
        {
            // Wrapping the input in parentheses makes the final ")" flush every pending operator,
            // so "1+2*3" is processed as "(1+2*3)".
            Expression = "(" + Expression + ")";
            Stack<string> stack = new Stack<string>();
            Queue<string> queue = new Queue<string>();
            int _start = 0;
            int k = 1;
            float num = 0;
            bool b = false;
            // _start marks where the current token begins and k is its length; the loop stops once
            // the token would run past the string.
            while (k < Expression.Length - _start + 1)// 按照指定该表达式长度循环
            {
                float t;
                // In "(12+3)", after "(" is handled, "1" and "12" parse but "12+" fails, so 12 is
                // kept as the number and "+" becomes the operator.
                bool isNum = float.TryParse(Expression.Substring(_start, k), out t);// 第一次比较有效，说明是数字
                if (isNum == true)// 如果截取的有效
                {
                    b = true;
                    num = t;
                    if (k == Expression.Length - _start)// 如果表达式截取完了
                    {
                        if (float.TryParse(Expression.Substring(_start, k), out t))
                        {
                            queue.Enqueue(num.ToString());
                            while (stack.Count > 0 && stack.Peek() != ")")
                            {
                                queue.Enqueue(stack.Pop());
                            }
                        }
                    }
                    k++;
                }
                else
                {
                    if (b == true)
                    {
                        b = false;
                        // The number built so far is queued as soon as a character breaks the
                        // parse.
                        queue.Enqueue(num.ToString());
                    }
                    // The operator is the last character of the substring that failed to parse.
                    string sign = Expression[_start + k - 1].ToString();
                    if (sign == "(")
                    {
                        stack.Push(sign);
                    }
                    else if (sign == ")")
                    {
                        while (stack.Count > 0 && stack.Peek() != "(")
                        {
                            queue.Enqueue(stack.Pop());
                        }
                        // Drops the matching "(" itself, which never reaches the queue.
                        stack.Pop();
                    }
                    else if (sign != " ")
                    {
                        // Operators of equal or higher precedence leave first, making same-level
                        // operators left-associative: "8-3-2" queues 8 3 - 2 - and evaluates to 3.
                        while (stack.Count > 0 && Precedence(stack.Peek()) >= Precedence(sign) && stack.Peek() != "(")
                        {
                            queue.Enqueue(stack.Pop());
                        }
                        stack.Push(sign);
                    }
                    // Moves past the consumed characters and restarts with a one-character token.
                    _start = _start + k;
                    k = 1;
                }
            }
            float result = 0;
            Stack<float> stack1 = new Stack<float>();
            while (queue.Count > 0)
            {
                float t;
                string popstr = queue.Dequeue();
                // Numbers are pushed; any other token pops two operands, right-hand first, so for
                // "8 3 -" Cal receives a = 8 and b = 3.
                if (float.TryParse(popstr, out t))
                {
                    stack1.Push(t);
                }
                else
                {
                    float a = stack1.Pop();
                    float c = stack1.Pop();
                    result = Cal(c, a, popstr);
                    stack1.Push(result);
                }
            }
            // After the whole queue is consumed, the value left on top is the result.
            return stack1.Pop();
        }

        private static float Cal(float a, float b, string op)
        {
            if (op == "+")
            {
                return a + b;
            }
            else if (op == "-")
            {
                return a - b;
            }
            else if (op == "*")
            {
                return a * b;
            }
            else if (op == "/")
            {
                return a / b;
            }
            // Any operator other than + - * / yields 0, which includes ^ and % even though
            // Precedence ranks them.
            return 0;
        }

        //符号优先级
        private static int Precedence(string sign)
        {
            switch (sign)
            {
                case "+":
                case "-":
                    return 1;
                case "*":
                case "/":
                    return 2;
                case "^":
                case "%":
                    return 3;
                default:
                    return 0;
            }
        }
    }
}
