using System;
using System.Collections;
using System.IO;

namespace MesaUtilities
{
	/// <summary>
	/// Computes a 32-bit cyclic redundancy checksum (CRC) for a set of bytes.
	/// </summary>
	public class CRC32
	{

		/// <summary>
		/// Gets the default polynomial used in the CRC-32 algorithm.
		/// </summary>
		public static uint DefaultPolynomial
		{
			// The table builder shifts right, so it takes the reflected form of the CRC-32
			// polynomial.
			get { return 0xEDB88320; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to automatically cache calculated CRC tables
		/// to improve performance. This value defaults to true. Use the
		/// <see cref="CRC32.ClearCache()"/> method to reclaim the memory used by the cached tables.
		/// </summary>		
		public static bool AutoCache
		{
			get { return autoCache; }
			set { autoCache = value; }
		}

		/// <summary>
		/// Clears the cache of CRC lookup tables that are computed for different
		/// polynomial values. The cache is automatically built as needed and improves
		/// performance of CRC calculation.
		/// </summary>
		public static void ClearCache()
		{
			cachedCRC32Tables.Clear();
		}

		/// <summary>
		/// Builds a 256-entry lookup table for a specified polynomial value.
		/// </summary>
		/// <param name="ulPolynomial">The polynomial to use to build the lookup table.</param>
		/// <returns>The lookup table to use to compute CRCs for the specified polynomial.</returns>
		protected static uint[] BuildCRC32Table(uint ulPolynomial)
		{
			// Each entry is the CRC of one byte value: eight right shifts, XORing in the
			// polynomial whenever the low bit is 1.
			uint dwCrc;
			uint[] table = new uint[256];
			for (int i = 0; i < 256; ++i)
			{
				dwCrc = (uint)i;
				for (int j = 8; j > 0; --j)
				{
					if ((dwCrc & 1) == 1)
						dwCrc = (dwCrc >> 1) ^ ulPolynomial;
					else
						dwCrc >>= 1;
				}
				table[i] = dwCrc;
			}
			return table;
		}

		/// <summary>
		/// Constructor, Initialises the <see cref="CRC32"/> object with the default polynomial value.
		/// <seealso cref="DefaultPolynomial"/>
		/// </summary>
		public CRC32() : this(DefaultPolynomial) { }

		/// <summary>
		/// Constructor, Initialises the <see cref="CRC32"/> object with the specified polynomial value.
		/// </summary>
		/// <param name="polynomial">The polynomial to use; see the <see cref="DefaultPolynomial"/> property.</param>
		public CRC32(uint polynomial) : this(polynomial, AutoCache) { }

		/// <summary>
		/// Constructor, Initialises the <see cref="CRC32"/> object with the specified polynomial value.
		/// </summary>
		/// <param name="polynomial">The polynomial value to use.</param>
		/// <param name="cacheTable">Indicates whether to cache a lookup table for this polynomial.</param>
		public CRC32(uint polynomial, Boolean cacheTable)
		{
			// Uses a cached table when one exists. Without caching, a new table is built for every
			// instance.
			crc32Table = (uint[])cachedCRC32Tables[polynomial];
			if (crc32Table == null)
			{
				crc32Table = BuildCRC32Table(polynomial);
				if (cacheTable)
					cachedCRC32Tables.Add(polynomial, crc32Table);
			}					
		}

		/// <summary>
		/// Generates a 32-bit hash of the data in the specified buffer, starting 
		/// within the buffer at the specified offset (use 0 to hash from the
		/// start of the buffer), and ending after the specified number of bytes.
		/// </summary>
		/// <param name="buffer">The buffer to hash.</param>
		/// <param name="offset">The offset within the buffer to begin hashing.</param>
		/// <param name="count">The number of bytes to hash.</param>
		/// <param name="crcVal">returns the computed 32bit hash value</param>
		protected void GenerateHash(byte[] buffer, int offset, int count, ref Int64 crcVal)
		{
			for (int i = offset; i < offset + count; i++)
			{
				// The low byte of the running CRC XOR the input byte gives an index from 0 to 255.
				UInt64 lookup = (UInt64)(crcVal & 0xff) ^ buffer[i];
				// The CRC starts at 0xFFFFFFFF and stays non-negative, so this signed shift
				// behaves like an unsigned shift.
				crcVal = crcVal >> 8;
				crcVal = crcVal ^ crc32Table[lookup];
			}
		}

		/// <summary>
		/// Computes the 32-bit hash of a stream.
		/// </summary>
		/// <param name="inputStream">the stream to get the hash of</param>
		/// <param name="crcValResult">returns the 32bit hash</param>
		/// <returns>success</returns>
		public bool ComputeHash(Stream inputStream, ref int crcValResult)
		{
			bool success = false;
			try
			{
				// The result is never XORed with 0xFFFFFFFF at the end. An empty stream returns -1
				// (all bits set).
				Int64 returnVal = AllOnes;

				// Get the raw bytes from the stream
				byte[] buffer = new byte[4096];
				int bytesRead = 0;
				while ((bytesRead = inputStream.Read(buffer, 0, 4096)) > 0)
				{
					this.GenerateHash(buffer, 0, bytesRead, ref returnVal);
				}


				// Keeps the low 32 bits, so a CRC of 0x80000000 or above comes out negative.
				crcValResult = unchecked((int)returnVal);
				// A true CRC of zero is reported as failure, the same as an exception.
				success = crcValResult != 0;

			}
			catch
			{
				crcValResult = 0;
				success = false;
			}

			return success;
		}
		/// <summary>
		/// Computes the 32-bit hash of a byte array.
		/// </summary>
		/// <param name="buffer">the byte array to get the hash of</param>
		/// <param name="crcValResult">returns the 32bit hash</param>
		/// <returns>success</returns>
		public bool ComputeHash(byte[] buffer, ref int crcValResult)
		{
			return this.ComputeHash(buffer, 0, buffer.Length, ref crcValResult);
		}
		/// <summary>
		/// Computes the 32-bit hash of the partial contents of byte array.
		/// </summary>
		/// <param name="buffer">the byte array to get the hash of</param>
		/// <param name="offset">the offset (zero-based) to start from the in the byte array</param>
		/// <param name="count">the number of bytes to and from the offset to get the hash of</param>
		/// <param name="crcValResult">returns the 32bit hash</param>
		/// <returns>success</returns>
		public bool ComputeHash(byte[] buffer, int offset, int count, ref int crcValResult)
		{
			bool success = false;
			try
			{
				Int64 returnVal = AllOnes;
				this.GenerateHash(buffer, offset, count, ref returnVal);


				crcValResult = unchecked((int)returnVal);
				success = crcValResult != 0;
			}
			catch
			{
				crcValResult = 0;
				success = false;
			}

			return success;
		}

		protected static uint AllOnes = 0xffffffff;
		/// <summary>
		/// Synchronized so that instances built on several threads can add tables safely.
		/// </summary>
		protected static Hashtable cachedCRC32Tables =	Hashtable.Synchronized(new Hashtable());
		private static bool autoCache = true;
		protected uint[] crc32Table;

	}
}
