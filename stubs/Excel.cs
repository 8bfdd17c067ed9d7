// Stand-in for Excel, a host program that can't run here: only the members that FPrint11 and
// FStudent1 call. Cells live in memory, Open reads a workbook's first sheet with ExcelDataReader,
// and Visible shows the active sheet in a window under column letters and row numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlWBATemplate { xlWBATWorksheet=-4167 }

	public class ApplicationClass : _Application
	{
	}

	public class _Application
	{
		private Form window;
		private DataGridView grid;
		public Workbooks Workbooks;

		public _Application()
		{
			Workbooks=new Workbooks(this);
		}

		public bool Visible
		{
			get { return window!=null; }
			set
			{
				if(!value) { Quit(); return; }
				if(window!=null) return;
				window=new Form();
				window.Text="Excel";
				window.Size=new System.Drawing.Size(800,600);
				grid=new DataGridView();
				grid.Dock=DockStyle.Fill;
				grid.ReadOnly=true;
				grid.AllowUserToAddRows=false;
				window.Controls.Add(grid);
				window.Show();
				Show();
			}
		}

		public void Quit()
		{
			if(window!=null) window.Close();
			window=null;
		}

		// shows the active sheet's cells in the window
		internal void Show()
		{
			if(window==null || Workbooks.list.Count==0) return;
			Dictionary<Tuple<int,int>,object> cells=Workbooks.list[Workbooks.list.Count-1].sheet.cells;
			int rows=0,columns=0;
			foreach(Tuple<int,int> cell in cells.Keys)
			{
				rows=Math.Max(rows,cell.Item1);
				columns=Math.Max(columns,cell.Item2);
			}
			grid.Rows.Clear();
			grid.ColumnCount=columns;
			for(int c=1;c<=columns;c++) grid.Columns[c-1].HeaderText=Range.Letters(c);
			if(rows>0) grid.Rows.Add(rows);
			for(int r=1;r<=rows;r++) grid.Rows[r-1].HeaderCell.Value=r.ToString();
			foreach(KeyValuePair<Tuple<int,int>,object> cell in cells)
				grid[cell.Key.Item2-1,cell.Key.Item1-1].Value=cell.Value;
		}
	}

	public class Workbooks
	{
		private _Application app;
		internal List<_Workbook> list=new List<_Workbook>();

		internal Workbooks(_Application app)
		{
			this.app=app;
		}

		public _Workbook this[object index]
		{
			get { return list[Convert.ToInt32(index)-1]; }
		}

		public _Workbook Add(object template)
		{
			list.Add(new _Workbook(app));
			app.Show();
			return list[list.Count-1];
		}

		// reads the first sheet of the file; the other arguments are Excel's options
		public _Workbook Open(string filename,object updateLinks,object readOnly,object format,object password,object writeResPassword,object ignoreReadOnlyRecommended,object origin,object delimiter,object editable,object notify,object converter,object addToMru,object local,object corruptLoad)
		{
			_Workbook workbook=new _Workbook(app);
			using(FileStream stream=File.OpenRead(filename))
			using(IExcelDataReader reader=ExcelReaderFactory.CreateReader(stream))
				for(int r=1;reader.Read();r++)
					for(int c=0;c<reader.FieldCount;c++)
						if(reader.GetValue(c)!=null) workbook.sheet.cells[Tuple.Create(r,c+1)]=reader.GetValue(c);
			list.Add(workbook);
			app.Show();
			return workbook;
		}
	}

	public class _Workbook
	{
		internal _Worksheet sheet;

		internal _Workbook(_Application app)
		{
			sheet=new _Worksheet(app);
		}

		public Sheets Sheets
		{
			get { return new Sheets(sheet); }
		}

		public object ActiveSheet
		{
			get { return sheet; }
		}
	}

	public class Sheets
	{
		private _Worksheet sheet;

		internal Sheets(_Worksheet sheet)
		{
			this.sheet=sheet;
		}

		// a workbook here holds one sheet, Sheets[1]
		public object this[object index]
		{
			get { return Convert.ToInt32(index)==1 ? sheet : null; }
		}
	}

	public class _Worksheet
	{
		internal _Application app;
		internal Dictionary<Tuple<int,int>,object> cells=new Dictionary<Tuple<int,int>,object>();

		internal _Worksheet(_Application app)
		{
			this.app=app;
		}

		// one cell ("A1"), or the block from cell1 to cell2
		public Range get_Range(object cell1,object cell2)
		{
			return new Range(this,cell1.ToString(),cell2 is string ? (string)cell2 : cell1.ToString());
		}
	}

	public class Font
	{
		public object Size;
	}

	public class Range
	{
		private _Worksheet sheet;
		private int row1,column1,row2,column2;
		public Font Font=new Font();

		internal Range(_Worksheet sheet,string cell1,string cell2)
		{
			this.sheet=sheet;
			Parse(cell1,out row1,out column1);
			Parse(cell2,out row2,out column2);
		}

		// the first cell's value, null when it is empty; a value, a row or a 2-D array is written
		public object Value2
		{
			get
			{
				object value;
				return sheet.cells.TryGetValue(Tuple.Create(row1,column1),out value) ? value : null;
			}
			set
			{
				Array array=value as Array;
				for(int r=row1;r<=row2;r++)
					for(int c=column1;c<=column2;c++)
					{
						object cell=value;
						if(array!=null && array.Rank==2) cell=r-row1<array.GetLength(0) && c-column1<array.GetLength(1) ? array.GetValue(r-row1,c-column1) : null;
						else if(array!=null) cell=c-column1<array.Length ? array.GetValue(c-column1) : null;
						if(cell==null) sheet.cells.Remove(Tuple.Create(r,c));
						else sheet.cells[Tuple.Create(r,c)]=cell;
					}
				sheet.app.Show();
			}
		}

		internal static string Letters(int column)
		{
			string letters="";
			for(;column>0;column=(column-1)/26) letters=(char)('A'+(column-1)%26)+letters;
			return letters;
		}

		private static void Parse(string cell,out int row,out int column)
		{
			int i=0;
			column=0;
			for(cell=cell.ToUpper();char.IsLetter(cell[i]);i++) column=column*26+cell[i]-'A'+1;
			row=int.Parse(cell.Substring(i));
		}
	}
}
