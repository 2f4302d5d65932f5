/*
 * Evaluates a text expression through an Eval instance and branches on the boolean result. Init
 * tokenizes ExpressionString and rebuilds the block's connections so that each distinct variable
 * token gets a Variable connection, indexed by name in parameterConnections. During Run, Eval
 * raises ProcessSymbol for each symbol, and the handler fetches the value from the matching
 * connection. Setting ExpressionString reaches OnChanged, and the Changed handler re-runs Init, so
 * editing the text rebuilds the connections.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlockAttribute("Lego Expression", "Action")]
    public class LegoExpressionBlock : ActionBlock
    {
        /// <summary>
        /// Backing field; assignments go through the property so that the change events fire.
        /// </summary>
        private string expressionString;
        private Connection resultConnection;
        private Connection inConnection;
        private Connection trueConnection;
        private Connection falseConnection;
        /// <summary>
        /// Rebuilt by each Init that tokenizes successfully. An Init that sees a null expression or
        /// fails to tokenize leaves the previous dictionary in place.
        /// </summary>
        private Dictionary<string, Connection> parameterConnections;
        private Eval expressionResolver;
        /// <summary>
        /// Written by Init and replayed by Run without re-tokenizing; RenameParam edits these
        /// tokens in place.
        /// </summary>
        private List<Token> tokenizedExpression;

        public LegoExpressionBlock()
            : base()
        {
            inConnection = AddInput("In");
            trueConnection = AddOutput("True");
            falseConnection = AddOutput("False");
            resultConnection = AddResult("Result");

            expressionResolver = new Eval();
            expressionResolver.ProcessSymbol += expressionResolver_ProcessSymbol;

            Changed += ExpressionBlock_Changed;
        }

        public override void Init()
        {
            base.Init();
            // The label shows the raw expression. It is assigned before the null check, so a null
            // expression also gives a null label.
            Text = ExpressionString;
            if (ExpressionString == null)
            {
                return;
            }
            try
            {
                tokenizedExpression = expressionResolver.TokenizeExpression(ExpressionString);
            }
            catch (Exception)
            {
                // An expression that fails to tokenize is replaced with an empty string, which has
                // no tokens, so Run no longer executes the previous expression. The old
                // connections stay.
                ExpressionString = "";
                tokenizedExpression = new List<Token>();
                return;
            }
            // The fixed connections are listed first, so a variable named like one of them, such
            // as "In", matches that existing connection instead of adding another.
            List<Connection> connectionList = new List<Connection>() { InfoConnection, inConnection, trueConnection, falseConnection, resultConnection };
            foreach (Token token in tokenizedExpression)
            {
                if (token is VariableToken)
                {
                    VariableToken variableToken = token as VariableToken;
                    // Deduplicates by name: an expression that uses x twice gets one connection x.
                    if (!connectionList.Any(x => x.Name == variableToken.Name))
                    {
                        connectionList.Add(new Connection(variableToken.Name, this, ConnectionType.Variable));
                    }
                }
            }
            RefreshConnections(connectionList);
            // Reads back every Variable connection after the refresh, keyed by name, for
            // ProcessSymbol and FindParameter.
            parameterConnections = Connections.Where(x => x.Type == ConnectionType.Variable).ToDictionary(x => x.Name, x => x);
        }

        public override void Init(IScriptContext init)
        {
            base.Init(init);
        }

        public void RenameParam(string paramName, string newParamName)
        {
            // Detached so that the ExpressionString setter, which raises Changed, does not run
            // Init again; the rename is applied by hand below instead.
            Changed -= ExpressionBlock_Changed;
            // This is a plain substring replace over the whole text. Renaming a to b also turns
            // "ab" into "bb".
            ExpressionString = ExpressionString.Replace(paramName, newParamName);

            // paramName must be a current parameter; the indexer throws KeyNotFoundException
            // otherwise.
            Connection connection = parameterConnections[paramName];
            parameterConnections.Remove(paramName);
            // The same Connection object is renamed and re-keyed rather than replaced, so anything
            // held on that object is kept.
            connection.Name = newParamName;
            parameterConnections.Add(newParamName, connection);

            // The cached tokens are updated so that Run resolves the new name without tokenizing
            // again.
            foreach (Token token in tokenizedExpression)
            {
                if (token is VariableToken)
                {
                    VariableToken variableToken = token as VariableToken;
                    if (variableToken.Name == paramName)
                    {
                        variableToken.Name = newParamName;
                    }
                }
            }
            Changed += ExpressionBlock_Changed;
        }

        private void ExpressionBlock_Changed(object sender, EventArgs e)
        {
            // Detached while Init runs because Init's catch branch assigns ExpressionString, which
            // raises Changed again and would re-enter this handler.
            Changed -= ExpressionBlock_Changed;
            Init();
            Changed += ExpressionBlock_Changed;
        }

        [BlockPropertyAttribute]
        public string ExpressionString
        {
            get { return expressionString; }
            set { expressionString = value; OnExpressionChanged(); }
        }

        public event EventHandler<EventArgs> ExpressionChanged;

        /// <summary>
        /// Raises ExpressionChanged first, then the base OnChanged, which leads to
        /// ExpressionBlock_Changed and Init.
        /// </summary>
        protected virtual void OnExpressionChanged()
        {
            if (ExpressionChanged != null)
            {
                ExpressionChanged(this, EventArgs.Empty);
            }
            OnChanged();
        }

        private void expressionResolver_ProcessSymbol(object sender, SymbolEventArgs e)
        {
            // Every symbol is reported as OK. A name with no matching parameter connection
            // resolves to null rather than an error.
            e.Status = SymbolStatus.OK;
            object result = null;
            Connection connection;
            if (parameterConnections.TryGetValue(e.Name, out connection))
            {
                result = connection.GetValue(e.Context);
            }
            e.Result = result;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // An expression that failed to tokenize left an empty token list here.
            object expressionResult = expressionResolver.ExecuteTokens(tokenizedExpression, context);
            resultConnection.SetValue(expressionResult, context);
            // The value is unboxed as bool, so the expression must yield a boolean. Any other type
            // throws InvalidCastException, and null throws NullReferenceException, after Result
            // has already been set.
            if ((bool)expressionResult)
                result.Set(trueConnection, BehaviorTreeFlowResult.Success, true);
            else
                result.Set(falseConnection, BehaviorTreeFlowResult.Success, true);
        }

        public Connection FindParameter(string name)
        {
            // Returns null for a name that is not a parameter connection.
            return parameterConnections.GetValueOrDefault(name);
        }

        public Connection InConnection
        {
            get { return inConnection; }
        }

        public Connection TrueConnection
        {
            get { return trueConnection; }
        }

        public Connection FalseConnection
        {
            get { return falseConnection; }
        }

        public Connection ResultConnection
        {
            get { return resultConnection; }
        }
    }
}
