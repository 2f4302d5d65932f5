using Ixtarex.Util;
using System.Threading;

namespace Ixtarex.Engine
{
    partial class Component
    {
		#region Cancellation

		CancellationTokenSource source;
		public CancellationToken CancellationToken
		{
			get
			{
				// Created on first access. Its Destroying handler cancels the token when the
				// component is destroyed.
				if (Destroyed)
					return new CancellationToken(true);
				if (source == null)
				{
					source = new CancellationTokenSource();

					// Cancel when destroyed
					Destroying += c => source?.Cancel();

					OnStatusChanged += (sender, args) =>
					{
						// Once Destroyed is set the source is cancelled and disposed; a later read
						// returns an already cancelled token.
						if (Destroyed && source != null)  // Dispose since we won't reuse it again
							MoreAsync.CancelAndDispose(ref source);
					};
				}
				return source.Token;
			}
		}
		#endregion
    }
}
