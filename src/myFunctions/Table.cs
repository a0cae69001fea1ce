/*
 * Loads a semicolon-separated text file into rows of cells and reads values back by row and column
 * index. The constructor that takes a path reads the file at once. Each Row and Cell adds itself
 * to its parent's list in its own constructor, so creating them is the whole load. Lookups log an
 * error and return a fallback ("-" or 0) instead of throwing when an index or a number is bad.
 */
using UnityEngine;
using System.IO;
using Types;
using System.Linq;
using System.Collections.Generic;

namespace myFunctions
{
	public class Table
	{
		private string m_sName;
		private string m_sPath;
		private string m_sFilename;

		public bool bDebug = false;

		public string sName { get => m_sName; }

		public Table(string _sName)
		{
			m_sName = _sName;
		}

		public Table(string _sName, string _sPath, string _sFilename)
		{
			m_sFilename = _sFilename;
			// The path is joined by plain concatenation, so _sPath must already end with a
			// directory separator.
			m_sPath = _sPath + m_sFilename;
			m_sName = _sName;
			readTabelFromFile();
		}

		List<Row> aRows = new();
		public void readTabelFromFile()
		{
			string sLine = "";
			int nLineCounter = 0;
            try
            {
				System.IO.StreamReader file = new StreamReader(m_sPath);
				// Blank lines and lines whose first character is '/' are skipped and do not
				// advance nLineCounter, so row numbers count only data lines; a line whose first
				// character is a space is kept even if a '/' follows.
				while((sLine = file.ReadLine()) != null)
				{
					if (sLine.Trim() != "")
					{
						if (sLine[0] != '/')
						{
							new Row(sLine, nLineCounter, this);
							nLineCounter++;
						}
					}
				}
				file.Close();
			}
            catch (System.Exception ex)
            {
				// A read error is logged together with the last line read, and any rows loaded
				// before it stay in aRows.
				Debug.LogError("Error in Load Tabel: " + this.sName + " " + m_sPath + " " + sLine + " " + ex.Message);
            }
		}


		private string getString(int _nRow, int _nCol)
		{
			// Only the upper bound is checked, so callers must pass indexes that are not negative.
			if (_nRow < this.aRows.Count)
			{
				Row r = this.aRows[_nRow];
				if (_nCol < r.aCells.Count)
				{
					return r.aCells[_nCol].sValue;
				}
				else
				{
					Debug.LogError("Error B in getInt (" + _nRow + "," + _nCol + ") Tabel: " + this.sName + " " + m_sPath);
				}
			}
			else
			{
				Debug.LogError("Error C in getInt (" + _nRow + "," + _nCol + ") Tabel: " + this.sName + " " + m_sPath);
			}
			return "-";
		}
		private int getInt(int _nRow, int _nCol)
		{
			if (_nRow < this.aRows.Count)
			{
				Row r = this.aRows[_nRow];
				if (_nCol < r.aCells.Count)
				{
					Cell cell = r.aCells[_nCol];
					// bIntOK is false for cells such as "abc" or empty ones, which are logged and
					// read as 0.
					if (cell.bIntOK)
					{
						return cell.nValue;
					}
					else
					{
						Debug.LogError("Error A in getInt (" + _nRow + "," + _nCol + ") Tabel: " + this.sName + " " + m_sPath);
					}
				}
				else
				{
					Debug.LogError("Error B in getInt (" + _nRow + "," + _nCol + ") Tabel: " + this.sName + " " + m_sPath);
				}
			}
			else
			{
				Debug.LogError("Error C in getInt (" + _nRow + "," + _nCol + ") Tabel: " + this.sName + " " + m_sPath);
			}
			return 0;
		}

		public void DebugTable()
		{
			string s = "";
			foreach (Row r in aRows)
			{
				s += r.DebugRow();
			}
			MonoBehaviour.print(s);
		}

		private int GetLowestColumn(int nBrigades)
		{
			// Row 0 is treated as a header of thresholds, and the result is the last column from 1
			// whose value is at most nBrigades. With header cells x;2;4;6;z and 5 brigades, column
			// 2 is chosen. The final cell is never checked, 1 is returned when no threshold fits,
			// and an empty table throws here.
			Row r = aRows[0];
			int nBestCol = 1;

			for (int n = 1; n < r.aCells.Count - 1; n++)
			{
				Cell cs = r.aCells[n];

				if (cs.bIntOK)
				{
					if (nBrigades >= cs.nValue)
					{
						nBestCol = n;
					}

				}
				else
				{
					Debug.Log("Error A in getInt (" + cs.nRow + "," + cs.nCol + " >" + cs.sValue + "< ) Tabel: " + sName + " " + m_sPath);
				}
			}
			return nBestCol;
		}

		int nDice;
		int nFinalDice;


		private int GetDice10Plus(int nModifier)
		{
			// The roll is clamped to 1..10: a roll of 8 with +4 gives 10, and a roll of 2 with -3
			// gives 1. nDice and nFinalDice keep the last roll in fields.
			nDice = Functions.Dice10();
			nFinalDice = nDice + nModifier;
			if (nFinalDice > 10)
			{
				nFinalDice = 10;
			}
			if (nFinalDice < 1)
			{
				nFinalDice = 1;
			}
			return nFinalDice;
		}

		class Row
		{
			int m_nRow;

			public string m_sLine;
			public List<Cell> aCells = new List<Cell>();

			private Table Table;

			public int nRow { get => m_nRow; }

			public Hex getHex(HexField hf)
			{
				// Cells 0 and 1 hold the hex column and row, in that order.
				int nCol = Functions.Parse(aCells[0].sValue);
				int nRow = Functions.Parse(aCells[1].sValue);
               

                return hf.getHex(nCol, nRow);
			}


			public Row(string _sLine, int _nRow, Table _t)
			{
				m_sLine = _sLine;
				Table = _t;
				// The row registers itself with the table here, so callers use new Row only for
				// this side effect.
				Table.aRows.Add(this);
				m_nRow = _nRow;
				// Values are split on ';' with no quoting, so a value cannot contain a semicolon,
				// and a trailing ';' adds an empty cell.
				string[] words = _sLine.Split(';');

				int nColCounter = 0;
				foreach (string word in words)
				{
					new Cell(word, _nRow, nColCounter, this);
					nColCounter++;
				}
			}

			public string DebugRow()
			{
				string b = "";
				string s = "";
				foreach (Cell c in aCells)
				{
					// Each trimmed value is padded to at least three characters, and longer values
					// are added without padding, so columns line up only for short entries.
					b = c.sValue.Trim();
					if (b.Length == 0)
					{
						b += "   ";
					}
					else if (b.Length == 1)
					{
						b += "  ";
					}
					else if (b.Length == 2)
					{
						b += " ";
					}
					s += b;
				}
				return s + "\n";
			}
		}

		class Cell
		{
			string m_sValue;
			int m_nValue;
			int m_nCol;
			int m_nRow;

			private Table.Row Row;

			public bool bIntOK;

			public Color32 Color { get => Functions.HexToColor32(m_sValue); }
			public Nationality getNationality()
            {
				return Functions.StringToNationality(m_sValue);
            }
			public string sValue { get => m_sValue; }
			public int nValue { get => m_nValue; }
			public int nCol { get => m_nCol; }
			public int nRow { get => m_nRow; }

			public Cell(string _s, int _nRow, int _nCol, Row _r)
			{
				Row = _r;
				Row.aCells.Add(this);
				m_nRow = _nRow;
				m_nCol = _nCol;
				m_sValue = _s.Trim();
				// The untrimmed text is parsed, and int.TryParse accepts surrounding whitespace by
				// default, so " 7 " still reads as 7.
				m_nValue = parse(_s);
			}

			private int parse(string s)
			{
				try
				{
					int n = 0;
					bIntOK = int.TryParse(s, out n);
					return n;
				}
				catch
				{
					bIntOK = false;
					return 0;
				}
			}
		}
	}
}
