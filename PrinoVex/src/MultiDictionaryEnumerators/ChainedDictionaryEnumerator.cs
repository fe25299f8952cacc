using System;
using System.Runtime.Versioning;

namespace MultiDictionaryEnumerators
{
	/// <summary>
	/// Presents an array of dictionaries as one sequence, in array order. A null slot ends the
	/// chain, so later dictionaries are never reached. Errors are logged rather than thrown.
	/// </summary>
	[Serializable]
	internal class ChainedDictionaryEnumerator<TKey, TValue> : System.Collections.IEnumerator
	{
		internal System.Collections.Generic.KeyValuePair<TKey, TValue> currentPair;

		internal System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, TValue>> currentEnumerator;

		internal System.Collections.Generic.Dictionary<TKey, TValue>[] dictionaries;

		internal int currentIndex;

		private static log4net.ILog logger;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ChainedDictionaryEnumerator(System.Collections.Generic.Dictionary<TKey, TValue>[] o)
		{
			this.currentEnumerator = null;
			this.dictionaries = null;
			this.dictionaries = o;
			this.currentIndex = 0;
		}

		/// <summary>
		/// Returns the boxed pair from the last successful MoveNext. Before that, it holds the
		/// default pair.
		/// </summary>
		public object Current
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.currentPair;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool MoveNext()
		{
			bool result = false;

			try
			{
				// The first dictionary's enumerator is created lazily on the first call. With an
				// empty array it stays null, and the next line throws into the catch, so the
				// result is false.
				if (this.currentEnumerator == null && this.dictionaries.Length != 0)
					this.currentEnumerator = this.dictionaries[this.currentIndex].GetEnumerator();
				result = this.currentEnumerator.MoveNext();
				if (!result)
				{
					// Advances past empty dictionaries until an entry is found, stopping at a null
					// slot.
					while (!result && this.dictionaries.Length - this.currentIndex > 1 && this.dictionaries[this.currentIndex + 1] != null)
					{
						this.currentEnumerator = this.dictionaries[++this.currentIndex].GetEnumerator();
						result = this.currentEnumerator.MoveNext();
					}
				}
				if (result)
				{
					this.currentPair = this.currentEnumerator.Current;
				}
			}
			catch (System.Exception exp)
			{

				// Any exception is logged, and the result computed so far is returned.
				logger.Debug(exp.Message);
				logger.Debug(exp.StackTrace);
			}
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Reset()
		{
			try
			{
				for (int indexKey = 0; indexKey < this.dictionaries.Length; indexKey++)
				{
					if (this.dictionaries[indexKey] == null)
					{
						break;
					}

					if (this.dictionaries[indexKey].Count > 0)
					{
						this.currentEnumerator = this.dictionaries[indexKey].GetEnumerator();
						this.currentEnumerator.Reset();
					}
				}
				// Rewinds to the first dictionary, so the next MoveNext starts from its first
				// entry.
				this.currentIndex = 0;
				if (this.dictionaries.Length != 0)
					this.currentEnumerator = this.dictionaries[0].GetEnumerator();
			}
			catch (System.Exception exp)
			{

				logger.Debug(exp.Message);
				logger.Debug(exp.StackTrace);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ClearAll()
		{
			try
			{
				// Clears the dictionaries in order up to the first null slot.
				for (int indexKey = 0; indexKey < this.dictionaries.Length; indexKey++)
				{
					if (this.dictionaries[indexKey] == null)
					{
						break;
					}

					this.dictionaries[indexKey].Clear();
				}
			}
			catch (System.Exception exp)
			{

				logger.Debug(exp.Message);
				logger.Debug(exp.StackTrace);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Remove2(TKey key)
		{
			bool re = false;
			try
			{
				// Removes the key from the first dictionary that holds it. A duplicate of the key
				// in a later dictionary is left in place.
				for (int indexKey = 0; indexKey < this.dictionaries.Length; indexKey++)
				{
					if (this.dictionaries[indexKey] == null)
					{
						break;
					}

					re = this.dictionaries[indexKey].Remove(key);

					if (re) break;
				}
			}
			catch (System.Exception exp)
			{
				logger.Debug(exp.Message);
				logger.Debug(exp.StackTrace);
				// Any failure, such as a null key, is reported as "not removed".
				return false;
			}

			return re;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static ChainedDictionaryEnumerator()
		{
			// Each closed generic type runs this once, so every TKey/TValue pairing gets its own
			// logger field.
			ChainedDictionaryEnumerator<TKey, TValue>.logger = log4net.LogManager.GetLogger("");
		}
	}
}
