/*
 * Shows a character-grid map in a panel and plans a route across it. ProvedHodnoceni floods step
 * counts out from Start into Hodnoceni, with zmeny as its working frontier. UrciTrasu reads those
 * counts back from the lowest-valued cell of Finish down to Start to fill Trasa, so it needs the
 * flood to have run first. PaintMap draws MAPA with Trasa on top, and button2_Click writes Trasa
 * out as per-step changes of motion. MAPA and Hodnoceni are indexed [column, row].
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Autoauto
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Stays 0 until a map is set, and PaintMap draws nothing while either dimension is 0.
		/// </summary>
		private int MAPWIDTH = 0;
		private int MAPHEIGHT = 0;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Panel panel1;
		private char[,] MAPA;
		/// <summary>
		/// Steps from Start per cell, with -1 meaning not reached yet; UrciTrasu skips negative
		/// cells when walking back.
		/// </summary>
		private int[,] Hodnoceni;
		private System.Windows.Forms.CheckBox checkBox1;
		/// <summary>
		/// After UrciTrasu, holds the route cells in order from Start to the chosen finish cell.
		/// </summary>
		private ArrayList Trasa = new ArrayList();
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.IContainer components;
		private ArrayList vystup;
		/// <summary>
		/// Frontier for ProvedHodnoceni: cells whose value changed and whose neighbours still need
		/// updating.
		/// </summary>
		private ArrayList zmeny = new ArrayList();
		private System.Drawing.Rectangle Finish;
		private System.Drawing.Point Start;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components owned by the container, such as timer1, are freed only on an explicit
			// dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.button1 = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(24, 24);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "Načíst mapu";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "soubor s mapou|*.*";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(24, 72);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(776, 576);
			this.panel1.TabIndex = 1;
			this.panel1.Resize += new System.EventHandler(this.panel1_Resize);
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// checkBox1
			// 
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox1.Location = new System.Drawing.Point(24, 48);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(152, 24);
			this.checkBox1.TabIndex = 2;
			this.checkBox1.Text = "přizpůsobit velikost oknu";
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.DefaultExt = "txt";
			this.saveFileDialog1.Filter = "*.*|*.*";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(128, 24);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(152, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "Vytvořit výstupní soubor";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(832, 677);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.button1);
			this.Name = "Form1";
			this.Text = "Auto Automobil";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		public void PaintMap(Graphics gr, Size ClientSize)
		{
			if (MAPHEIGHT==0||MAPWIDTH==0) return;
			int sirka = 5;
			// The cell size is the smaller of the two fits, clamped to 2..50; with Size.Empty it
			// stays 5. A 776x576 panel with a 100x50 map gives min(7, 11) = 7 pixels.
			if (ClientSize!=Size.Empty&&((ClientSize.Height/MAPHEIGHT)<(ClientSize.Width/MAPWIDTH)))
				sirka = ClientSize.Height / MAPHEIGHT;
			else if (ClientSize!=Size.Empty)
				sirka = ClientSize.Width / MAPWIDTH;
			if (sirka>50) sirka = 50;
			if (sirka<2) sirka = 2;

			// vytvoříme štětce
			Brush LawnB = new SolidBrush(Color.Green);
			Brush BlackB = new SolidBrush(Color.Silver);
			Brush CarB = new SolidBrush(Color.SkyBlue);
			Brush SandB = new SolidBrush(Color.Wheat);
			for (int row=0;row<MAPHEIGHT;row++)
			{
				for (int col=0;col<MAPWIDTH;col++) 
				{
					Brush Br = LawnB;
					// Any character other than '.', ':' and 'C' keeps the green lawn brush.
					switch (MAPA[col,row]) 
					{
						case '.': Br=BlackB; break;
						case ':': Br=SandB; break;		
						case 'C': Br=CarB; break;	
					}
					gr.FillRectangle(Br,col*sirka,row*sirka,sirka,sirka);
				}
			}
			Brush RouteB = new SolidBrush(Color.Red);
			// The route is drawn after the grid so it covers the cell colours.
			foreach (Point Bod in Trasa)
				gr.FillRectangle(RouteB,Bod.X*sirka,Bod.Y*sirka,sirka,sirka);
			LawnB.Dispose();
			BlackB.Dispose();
			CarB.Dispose();
			SandB.Dispose();
			RouteB.Dispose();
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// When unchecked, Size.Empty keeps the cells at 5 pixels.
			if (checkBox1.Checked)
				PaintMap(e.Graphics, panel1.ClientSize);
			else
				PaintMap(e.Graphics, Size.Empty);
		}

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			// Repaints so panel1_Paint applies the new sizing mode.
			this.Refresh();
		}

		public void ProvedHodnoceniProBod(Point Bod)
		{
			// Up to eight neighbours, diagonals included, get one more than this cell, so a
			// diagonal move costs the same as a straight one; the cell itself never changes
			// because its value is below novaHodnota.
			int novaHodnota = Hodnoceni[Bod.X,Bod.Y] + 1;
			for (int ro = Bod.Y - 1; ro <= Bod.Y + 1; ro++) 
			{
				if (ro<0 || ro>=MAPHEIGHT)
					continue;
				for (int co = Bod.X - 1; co <=Bod.X + 1; co++) 
				{
					if (co<0 || co >=MAPWIDTH)
						continue;
					// A cell holding any negative value other than -1 is never overwritten.
					if (Hodnoceni[co,ro]>novaHodnota || (Hodnoceni[co,ro]==-1))
					{
						Hodnoceni[co,ro] = novaHodnota;
						zmeny.Add (new Point(co,ro));
					}
				}
			}
		}

		/// <summary>
		/// Works in breadth-first rounds: with Start at (3,3), round one gives its eight neighbours
		/// 1 and round two gives the next ring 2, and a cell later reached more cheaply is lowered
		/// and queued again.
		/// </summary>
		public void ProvedHodnoceni()
		{
			zmeny.Clear();
			zmeny.Add(Start);
			Hodnoceni[Start.X,Start.Y] = 0;
			while (zmeny.Count>0)
			{
				// Only points present when the round starts are expanded; points added during it
				// wait for the next round.
				int cisloBodu = zmeny.Count; // kopie
				for (int i=0;i<cisloBodu;i++)
				{
					ProvedHodnoceniProBod((Point) zmeny[i]);
					// Processed entries are blanked and swept out below, so indices stay valid
					// while new points are appended.
					zmeny[i] = Point.Empty;
				}
				int j=0;
				while (j<zmeny.Count) 
				{
					Point pol = (Point)zmeny[j];
					if (pol==Point.Empty) 
						zmeny.Remove(pol);
					else
						j++;
				}
			}
		}

		public void UrciTrasu()
		{
			// Right and Bottom are the first column and row past the finish, so they are left out.
			Point Roh = new Point(Finish.X,Finish.Y);
			for (int r= Finish.Y; r<Finish.Bottom;r++)
				for (int c = Finish.X; c<Finish.Right;c++)
				{
					// Keeps the lowest-valued cell of the rectangle; on a tie, the first cell in
					// row order wins.
					if (Hodnoceni[Roh.X,Roh.Y]>Hodnoceni[c,r])
					{
						Roh.X = c;
						Roh.Y = r;
					}
				}
			Point Aktualni = Roh;
			Trasa.Clear();
			int lastX = 0;
			int lastY = 0;
			Trasa.Add(Roh);
			// Stops at the value 0 that ProvedHodnoceni gave Start.
			while (Hodnoceni[Aktualni.X,Aktualni.Y]>0) 
			{
				Point Nejlepsi = new Point(Aktualni.X,Aktualni.Y);
				for (int ro = Aktualni.Y - 1; ro <= Aktualni.Y + 1; ro++) 
				{
					if (ro<0 || ro>=MAPHEIGHT)
						continue;
					for (int co = Aktualni.X - 1; co <=Aktualni.X + 1; co++) 
					{
						if (co<0 || co >=MAPWIDTH)
							continue;
						if (Hodnoceni[co,ro]<0)
							continue;
						// A tie goes to the candidate whose step is closest, by summed axis
						// differences, to the previous step: after a step of (1,0), candidate
						// steps (1,0), (1,1) and (0,1) score 0, 1 and 2.
						if ((Hodnoceni[co,ro]<Hodnoceni[Nejlepsi.X,Nejlepsi.Y])||
							((Hodnoceni[co,ro]==Hodnoceni[Nejlepsi.X,Nejlepsi.Y])&&
							(Math.Abs(co-Aktualni.X-lastX)+Math.Abs(ro-Aktualni.Y-lastY)<
							Math.Abs(Nejlepsi.X-Aktualni.X-lastX)+Math.Abs(Nejlepsi.Y-Aktualni.Y-lastY))))
						{
						
							Nejlepsi.X = co;
							Nejlepsi.Y = ro;
						}
					}

				}
				lastX = Nejlepsi.X-Aktualni.X;
				lastY = Nejlepsi.Y-Aktualni.Y;
				Aktualni = Nejlepsi;
				// Inserting at the front orders Trasa from Start to the finish cell.
				Trasa.Insert(0,Nejlepsi);
			}
		}

		/// <summary>
		/// At each change of direction it walks the points from zacatekTrojice to i. It keeps index
		/// j and sets the others to Point.Empty, with the gap between kept points growing by one up
		/// to N in the first half and shrinking in the second.
		/// </summary>
		public void OptimalizujTrasu()
		{
			Point posledni = Point.Empty;
			int dx = 0;
			int dy = 0;
			int zacatekTrojice = -1;
			int i = 0;
			// Iterates over a copy, so blanking entries in Trasa does not disturb the loop.
			foreach (Point position in Trasa.ToArray())
			{
				// The else below pairs with the inner if, so it runs when a step repeats the
				// previous direction.
				if (posledni!=Point.Empty)
					if (((posledni.X-position.X)!=dx)||
						((posledni.Y-position.Y)!=dy))
					{
						int N = (int) Math.Sqrt(i-zacatekTrojice);

						int krok = 1;
						if (zacatekTrojice!=-1)
						{
							int j=zacatekTrojice;
							for (int f = zacatekTrojice; f < (zacatekTrojice+i-1)/2;f++)
							{
								if (f==j) 
								{
									if (krok<N)
										krok++;
									j+=krok;				
								}
								else
									Trasa[f]=Point.Empty;
							}
							krok--;
							j+=krok;
							for (int f = (zacatekTrojice+i-1)/2+1; f < i;f++)
							{
								if (f==j) 
								{
									if (krok>1) 
										krok--; 
									j+=krok;				
								}
								else
									Trasa[f]=Point.Empty;
							}
						}
						zacatekTrojice = i;
						dx = posledni.X - position.X;
						dy = posledni.Y - position.Y;
					}
					else
						zacatekTrojice = i+1;
				posledni = position;
				i++;
			}
		}

		private void panel1_Resize(object sender, System.EventArgs e)
		{
			// Repaints at once so PaintMap recomputes the cell size for the new client area.
			panel1.Refresh();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Writes one "x,y" line per step of Trasa. X and Y hold a running velocity that moves one
		/// unit per line toward the actual step, and each line records that change, with y flipped
		/// so that moving down writes -1. Steps (1,0), (1,0), (1,1) give "1,0", "0,0", "0,-1".
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			if (saveFileDialog1.ShowDialog()==DialogResult.OK) 
			{
				// This local writer hides the ArrayList field of the same name.
				StreamWriter vystup = File.CreateText(saveFileDialog1.FileName);
				int X = 0;
				int Y = 0;
				Point posledni = Point.Empty;
				foreach (Point position in Trasa)
				{
					if (posledni!=Point.Empty) 
					{
						if (X == position.X - posledni.X)
							vystup.Write(0);
						else
							if (X<position.X - posledni.X)
						{
							vystup.Write(1);
							X++;
						}
						else
							if (X>position.X - posledni.X)
						{
							vystup.Write(-1);
							X--;
						}
						vystup.Write(",");					
						if (Y == position.Y - posledni.Y)
							vystup.Write(0);
						else
							if (Y<position.Y - posledni.Y)
						{
							vystup.Write(-1);
							Y++;
						}
						else
							if (Y>position.Y - posledni.Y)
						{
							vystup.Write(1);
							Y--;
						}
						vystup.WriteLine();
					}
					posledni = position;
				}
				vystup.Flush();
				vystup.Close();
			}
		}
	}
}
