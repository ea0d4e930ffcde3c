/*
 * Advances a grid-based circuit simulation in fixed 50 ms steps and exchanges values with two
 * external engines through framed byte buffers. run turns elapsed ticks into a step count and
 * repeats ten passes. In each pass, every object's pins are placed on the grid, their current
 * values are read into matrixin, the object runs if its flags allow, and its write codes are then
 * applied to the matrix. After each pass, updatematrix runs and two phase machines send, wait for
 * or re-init engine requests. ygetanswer reads those replies through readpipeclient and sets
 * phases that run acts on; updatepropvalve turns a valve setting into resistances sent as 28-byte
 * commands.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Net.Sockets;


namespace lorvenor
{
	public partial class asi
	{

		/// <summary>
		/// Returns false when stopped or when less than one step is due, and true once all ten
		/// passes are done. matrixin, matrixout, matrixwrite and the connexion arrays are shared
		/// buffers that are refilled for each object in turn.
		/// </summary>
		public bool run()
		{

			int i1, i2;

			uint elapsed= GetTickCount() - dwLastRun;

			/**********/
			if (speed != -1 && speed != 0)
			{
				// A speed of -1 or 0 leaves elapsed as it is, -10 multiplies it by ten, and any
				// other value divides it. For example, speed 4 with 400 ms elapsed gives 100,
				// which is 2 steps.
				if (speed == -10)
					elapsed *= 10;
				else
					elapsed /= (uint)speed;
			}

			// The stop check comes before dwLastRun moves, so time keeps building up while stopped
			// and is counted as steps once bStop clears.
			if (bStop)
				return false;
			/***************************************/

			int nsteps = (int)elapsed / 50;
			// With fewer than 50 scaled ms, dwLastRun is left alone, so the partial time carries
			// over to the next call.
			if (nsteps == 0)
				return false;
			// Only whole steps are consumed: an elapsed of 130 gives nsteps 2, dwLastRun grows by
			// 100, and 30 ms remain for later.
			dwLastRun += (uint)nsteps * 50;

			/**********************************/
			int tobjs = asiobjs.Count;


			// tobjs is read once before the passes, so objects added to asiobjs during this call
			// are not visited until the next call.
			uint pass;
			// Every pass uses the same nsteps, so an object that is allowed to run has run___
			// called ten times per call.
			for (pass = 0; pass < 10; pass++)
			{

				int objindex;
				// Every object gets beforerun___ before any object in this pass runs.
				for (objindex = 0; objindex < tobjs; objindex++)
					asiobjs[objindex].beforerun___();

				for (objindex = 0; objindex < tobjs; objindex++)
				{

					// The output and write-code arrays are cleared for each object, so codes left
					// by the previous object are not applied; a write code of 0 matches no case
					// below and leaves its pin untouched.
					Array.Clear(matrixout, 0, 128);
					Array.Clear(matrixwrite, 0, 128);
					// The count is reset so an object that reports no connexions is treated as
					// having no pins.
					nconnexions[0] = 0;

					asiobjs[objindex].getconnexion___(ref nconnexions, ref connexiontype, ref connexionx, ref connexiony);

					uint i;
					int posx = 0, posy = 0, rot = 0; uint sizex = 0, sizey = 0;
					GetObjectPos(objindex, ref posx, ref posy, ref rot);
					GetObjectSize(objindex, ref sizex, ref sizey);
					// The size is divided by the grid step, to bring it to the same units as the
					// pin positions after their division by ASIGRIDX and ASIGRIDY, before it is
					// passed to rotatepoint_.
					sizex /= ASIGRIDX; sizey /= ASIGRIDY;

					/* set matrix in */
					for (i = 0; i < nconnexions[0]; ++i)
					{
						// A pin's local position is converted to grid units, rotated inside the
						// object's grid-sized box and offset by the object's position. For
						// example, a pin at x 20 with a grid step of 10 becomes 2 before rotation
						// and posx are applied.
						int X = (int)connexionx[i] / ASIGRIDX;
						int Y = (int)connexiony[i] / ASIGRIDY;
						rotatepoint_((uint)rot, ref X, ref Y, sizex, sizey);
						X += posx;
						Y += posy;
						// matrixin[i] lines up with pin i of the connexion arrays, which is the
						// index run___ reads.
						matrixin[i] = getmatrixcurvalue(X, Y);
					}

					// The object runs only when both its type property and its NPARAM property are
					// 0 or have bit 30 set. For example, type 0xC0000004 has that bit, but
					// 0x80000002 does not, so an object of that type is skipped here.
					int objtype = getintproperty(objindex, 0x66778899);

					if (objtype == 0 || ((uint)objtype & 0x40000000) != 0)
					{
						int objcmd = getintproperty(objindex, asiobj.NPARAM);
						if (objcmd == 0 || ((uint)objcmd & 0x40000000) != 0)
						{

							// eventobject holds the index of the object whose run___ is in
							// progress.
							eventobject = objindex;
							asiobjs[objindex].run___(nsteps, ref matrixin, ref matrixout, ref matrixwrite);
						}
					}


					// The pin cells are recomputed exactly as in the input loop, because X and Y
					// were not kept.
					for (i = 0; i < nconnexions[0]; ++i)
					{
						int X = (int)connexionx[i] / ASIGRIDX;
						int Y = (int)connexiony[i] / ASIGRIDY;
						rotatepoint_((uint)rot, ref X, ref Y, sizex, sizey);
						X += posx;
						Y += posy;

						// Code 1 writes the value, 4 makes the same call ten times, 5 looks the
						// value up in a table, 6 scales it by ASIAC, 2 adds a wire, and 3 averages
						// along wires. Any other code is ignored.
						uint f = (uint)matrixwrite[i];
						switch (f)
						{
							case 5: /* pl */
								// matrixout[i] is used as an index into Values3803PL, so it has to
								// lie within that table.
								setmatrixfuturevalue(X, Y, Values3803PL[(int)matrixout[i]], connexiontype[i]);
								break;
							case 6: /* ac */
								setmatrixfuturevalue(X, Y, ASIAC * matrixout[i], connexiontype[i]);
								break;
							case 1: /* voltage */
								{
									setmatrixfuturevalue(X, Y, matrixout[i], connexiontype[i]);
								}
								break;
							case 4: /* voltage setur ~ */
								for (uint t = 0; t < 10; ++t)
								{
									setmatrixfuturevalue(X, Y, matrixout[i], connexiontype[i]);
								}
								break;
							case 2: /* add wire (data is other wire) */
							{
									// matrixout[i] holds the index of another pin of the same
									// object, and a wire is added between pin i's cell and that
									// pin's cell, using pin i's type. The index has to be inside
									// the connexion arrays.
									asimatrixconnexion ne = new asimatrixconnexion();
									ne.x1 = X;
									ne.y1 = Y;
									var X2 = (int)connexionx[(uint)matrixout[i]] / ASIGRIDX;
									var Y2 = (int)connexiony[(uint)matrixout[i]] / ASIGRIDY;
									rotatepoint_((uint)rot, ref X2, ref Y2, sizex, sizey);
									X2 += posx;
									Y2 += posy;
									ne.x2 = X2;
									ne.y2 = Y2;
									ne.technologie = connexiontype[i];
									ne.pleasedestroy = 0;
									asimatrixconnexions.Add(ne);
								}
								break;
							case 3: /* represent a solutor 2 */
							{
								// The average starts from the pin's own input value. For example,
								// a pin at 2.0 joined by a chain to cells at 4.0 and 6.0 gives (2
								// + 4 + 6) / 3 = 4.
								double v0 = matrixin[i];
								double amount = 1.0;

								// The count is taken once, so wires added during this walk are not
								// searched.
								uint nconnexionsl = (uint)(asimatrixconnexions.Count);
								uint numloop = 0;
								var visitedx = new List<int>();
								var visitedy = new List<int>();
								bool moved = true;
								// Each round takes the first wire in list order that touches the
								// current cell and has neither end visited, then steps to its far
								// end. The walk ends when a round finds no such wire, so at a fork
								// only one branch is followed.
								while (moved)
								{
									moved = false;
									for (uint j = 0; j < nconnexionsl; j++)
									{
										// numloop is shared by both walks and is never reset. Once
										// it passes 0x1400 (5120), each round breaks before any
										// move, so moved stays false and the loop ends; the second
										// walk can end at once for the same reason.
										if ((++numloop) > 0x1400)
											break;
										var currentconnexion = asimatrixconnexions[(int)j];
										bool visited = false;
										uint nvisited = (uint)visitedx.Count;
										for (uint p = 0; p < nvisited; p++)
										{
											int aa = visitedx[(int)p];
											int bb = visitedy[(int)p];
											if ((currentconnexion.x1 == aa && currentconnexion.y1 == bb) || (currentconnexion.x2 == aa && currentconnexion.y2 == bb))
											{
												visited = true;
												break;
											}
										}
										if (visited)
											continue;
										if (currentconnexion.x1 == X && currentconnexion.y1 == Y)
										{
											visitedx.Add(X);
											visitedy.Add(Y);
											X = currentconnexion.x2;
											Y = currentconnexion.y2;
											int technologie = 0;
											// Only the value is used here; the technologie that
											// comes back is ignored.
											double dd = getmatrixcurvalue(X, Y, ref technologie);
											v0 += dd;
											amount++;
											moved = true;
											break;
										}
										else if (currentconnexion.x2 == X && currentconnexion.y2 == Y)
										{
											visitedx.Add(X);
											visitedy.Add(Y);
											X = currentconnexion.x1;
											Y = currentconnexion.y1;
											int technologie = 0;
											double dd = getmatrixcurvalue(X, Y, ref technologie);
											v0 += dd;
											amount++;
											moved = true;
											break;
										}
									}
								}
								// amount counts the pin plus every cell reached, so it is never
								// zero. X and Y now hold the last cell reached, so the average is
								// written there and the second walk starts from that cell.
								v0 /= amount;
								setmatrixfuturevalue(X, Y, v0, connexiontype[i]);
								// The wire count is read again and the second walk uses its own
								// visited lists, but it keeps the same numloop cap.
								nconnexionsl = (uint)(asimatrixconnexions.Count);
								var visitedx2 = new List<int>();
								var visitedy2 = new List<int>();
								moved = true;
								while (moved)
								{
									moved = false;
									for (int j = 0; j < nconnexionsl; j++)
									{
										if ((++numloop) > 0x1400)
											break;
										var currentconnexion = asimatrixconnexions[j];
										bool visited = false;
										uint nvisited = (uint)visitedx2.Count;
										for (uint p = 0; p < nvisited; p++)
										{
											int aa = visitedx2[(int)p];
											int bb = visitedy2[(int)p];
											if ((currentconnexion.x1 == aa && currentconnexion.y1 == bb) || (currentconnexion.x2 == aa && currentconnexion.y2 == bb))
											{
												visited = true;
												break;
											}
										}
										if (visited)
											continue;
										if (currentconnexion.x1 == X && currentconnexion.y1 == Y)
										{
											visitedx2.Add(X);
											visitedy2.Add(Y);
											X = currentconnexion.x2;
											Y = currentconnexion.y2;
											int technologie = 0;
											// The value read here is discarded and only its
											// technologie is kept, so each cell receives v0 under
											// its own type.
											_ = getmatrixcurvalue(X, Y, ref technologie);
											setmatrixfuturevalue(X, Y, v0, technologie);
											moved = true;
											break;
										}
										else if (currentconnexion.x2 == X && currentconnexion.y2 == Y)
										{
											visitedx2.Add(X);
											visitedy2.Add(Y);
											X = currentconnexion.x1;
											Y = currentconnexion.y1;
											int technologie = 0;
											_ = getmatrixcurvalue(X, Y, ref technologie);
											setmatrixfuturevalue(X, Y, v0, technologie);
											moved = true;
											break;
										}
									}
								}
							}
							break;
						}
					}
				}

				// afterrun___ is called on every object only after all of them have run in this
				// pass.
				for (objindex = 0; objindex < tobjs; objindex++)
					asiobjs[objindex].afterrun___();

				// Together with i2, this measures in milliseconds how long updatematrix took in
				// this pass and stores it in GlobalTimer.
				i1 = Environment.TickCount;


				/*************************************************************/


				updatematrix();


				/*************************************************************/


				i2 = Environment.TickCount;
				GlobalTimer = i2 - i1;

				/* ask yengine */
				ygetanswer_e();


				// Phase 1 stamps the time. Phase 2 sends 0x1111AB11 with the speed and moves to 3.
				// Phase 3 waits, and after more than 2000 ms it logs a timeout and returns to 2 to
				// send again. Phase 4 waits until the stored time, then either re-inits (mode 2
				// when the flag is 1, otherwise 0) or sends again with the time set 50 ms ahead.
				// The flag is cleared only when inityengine_e returns 0, so a failing init is
				// retried on later passes.
				switch (yphase_e)
				{
					case 1:
						lastyeinforequesttime = System.Environment.TickCount;
						break;
					case 3:
						if (System.Environment.TickCount - lastyeinforequesttime > 2000)
						{
							UnityEngine.Debug.LogError("timeout yengine_e");
							lastyeinforequesttime = System.Environment.TickCount;
							yphase_e = 2;
						}
						break;
					case 4:
						if (System.Environment.TickCount >= lastyeinforequesttime)
						{
							if (ydynmodifrequired_e != 0)
							{
								if (inityengine_e(ydynmodifrequired_e == 1 ? 2 : 0) == 0)
								{
									ydynmodifrequired_e = 0;
								}
							}
							else
							{
								sendycmd1param_e(0x1111AB11, speed);
								lastyeinforequesttime = System.Environment.TickCount + 50;
								yphase_e = 3;
							}
						}
						break;
					case 2:
						sendycmd1param_e(0x1111AB11, speed);
						yphase_e = 3;
						break;
					case 0:
						break;
				}


				ygetanswer();

				// Unlike the _e machine, this one has no timeout in phase 3 and no wait in phase
				// 4. ygetanswer moves it to 4 after a value frame and to 2 after an
				// acknowledgment.
				switch (yphase)
				{
					case 0:
						break;
					case 1:
						break;
					case 2:
						sendycmd1param(0x1111AB11, speed);
						yphase = 3;
						break;
					case 4:
						if (ydynmodifrequired != 0)
						{
							if (inityengine(ydynmodifrequired == 1 ? 2 : 0) == 0)
							{
								ydynmodifrequired = 0;
							}
						}
						else
						{
							sendycmd1param(0x1111AB11, speed);
							yphase = 3;
						}
						break;
				}
			}
			return true;
		}


		/// <summary>
		/// Gives the number of bytes not yet read, between the cursor and the stored length, or 0
		/// when there is no buffer.
		/// </summary>
		private int leninpipeclient_e()
		{
			if (fromyengine_e == null)
				return 0;
			return (int)fromyenginelen_e - fromyenginepos_e;
		}

		/// <summary>
		/// Does the same as leninpipeclient_e, but for the fromyengine buffer and cursor.
		/// </summary>
		private int leninpipeclient()
		{
			if (fromyengine == null)
				return 0;
			return (int)fromyenginelen - fromyenginepos;
		}


		/* copy in buffer */
		private unsafe int readpipeclient_e(int len1, int len2, ref byte[] b)
		{
			// Returns -1 with no buffer and -2 when fewer than len1 bytes remain, and in both
			// cases reads nothing. b is replaced only when it is too small, so it may be longer
			// than the data copied. When the cursor reaches the end, the buffer is dropped and the
			// cursor reset, so the length reads 0 until a new buffer is set.
			if (fromyengine_e == null)
				return -1;
			if (len1 > (fromyenginelen_e - fromyenginepos_e))
				return -2;
			if (b == null || b.Length < len1)
				b = new byte[len1];
			System.Array.Copy(fromyengine_e, fromyenginepos_e, b, 0, len1);
			fromyenginepos_e += len1;
			if (fromyenginepos_e == fromyenginelen_e)
			{
				fromyenginepos_e = 0;
				fromyengine_e = null;
			}
			return len1;
		}

		/* copy in buffer */
		private unsafe int readpipeclient(int len1, int len2, ref byte[] b)
		{
			// Follows the same rules as readpipeclient_e, using the fromyengine fields.
			if (fromyengine == null)
				return -1;
			if (len1 > (fromyenginelen - fromyenginepos))
				return -2;
			if (b == null || b.Length < len1)
				b = new byte[len1];
			System.Array.Copy(fromyengine, fromyenginepos, b, 0, len1);
			fromyenginepos += len1;
			if (fromyenginepos == fromyenginelen)
			{
				fromyenginepos = 0;
				fromyengine = null;
			}
			return len1;
		}

		/// <summary>
		/// A frame is a 4-byte tag, then a 4-byte total size that includes those 8 header bytes,
		/// then the body. BitConverter reads every field in the host's byte order. The header is
		/// read only when more than 8 bytes are waiting.
		/// </summary>
		private void ygetanswer()
		{
			if (leninpipeclient() > 8)
			{
				if (readpipeclient(8, 8, ref ByteBuffer) == 8)
				{
					uint t = BitConverter.ToUInt32(ByteBuffer, 0);
					uint s = BitConverter.ToUInt32(ByteBuffer, 4);

					// Totals from 9 up to below 0x10000000 are accepted, and s becomes the body
					// length; for example, a total of 68 leaves a body of 60.
					if (s > 8 && s < 0x10000000)
					{
						s -= 8;
						if (ByteBuffer.Length < s)
							ByteBuffer = new byte[s];

						if ((uint)(leninpipeclient()) >= s)
						{
							if (readpipeclient((int)s, (int)s, ref ByteBuffer) == s)
							{
								if (t == 0x2222AB11)
								{
									/* get allvalues */
									if (s < 8)
									{
										UnityEngine.Debug.LogError("yhetanswer error#1");
										return;
									}
									// The body starts with userparam, sync, a double, a matrix
									// size and an object count (24 bytes). Each object then has
									// two uints (the first is overwritten), a value count and that
									// many doubles. One object with 3 values gives 24 + 12 + 24 =
									// 60 body bytes.
									int offset = 0;
									uint userparam = BitConverter.ToUInt32(ByteBuffer, offset);
									offset += 4;
									uint sync = BitConverter.ToUInt32(ByteBuffer, offset);
									if (sync == 1)
										ydynmodifrequired = 1;
									offset += 4;
									if (sync != 0 && sync != 1)
										return; /* can not corect syncronzie */
									// A sync value other than 0 or 1 returns before this point, so
									// nothing is applied and yphase is left as it was.
									gesyengine = BitConverter.ToDouble(ByteBuffer, offset);
									offset += 8;
									gmatsizeyengine = BitConverter.ToInt32(ByteBuffer, offset);
									offset += 4;
									int nobjects = BitConverter.ToInt32(ByteBuffer, offset);
									offset += 4;
									int k;
									for (k = 0; k < nobjects; ++k)
									{
										userparam = BitConverter.ToUInt32(ByteBuffer, offset);
										offset += 4;
										userparam = BitConverter.ToUInt32(ByteBuffer, offset);
										// A component index past the last object is taken to mean
										// the engine is out of step, so the phase goes to 4, where
										// it re-inits or asks again.
										if (userparam >= GetObjectNumber())
										{
											yphase = 4;
											return;
										}
										offset += 4;
										int numbervalue = BitConverter.ToInt32(ByteBuffer, offset);
										offset += 4;
										int ly;
										// The object's type decides what each value index ly
										// means. Values for types not listed are skipped, because
										// offset has already moved 8 bytes before the switch.
										int asiobjtype = getintproperty((int)userparam, 0x66778899);
										for (ly = 0; ly < numbervalue; ly++)
										{
											double valued = BitConverter.ToDouble(ByteBuffer, offset);
											offset += 8;

											switch ((uint)asiobjtype)
											{
												// For this type, ly 0 is stored as a double
												// property, and ly 1 and 2 are written at the pin 0
												// and pin 1 cells times 1000. Flag 0x60000000 is 1
												// when the value is above 0.01; for example, 0.005
												// writes 5 and clears the flag.
												case 0x80000002: /* simple resistor */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																savev0 = valued;
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued * 1000, technology[0]);
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																break;
															case 2:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued * 1000, technology[1]);
																break;
														}
												}
												break;
												case 0x80000003: /* zoom-5 */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued * 1000, technology[0]);
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																break;
															case 2:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued * 1000, technology[1]);
																setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																break;
														}
												}
												break;
												case 0xC0000004: /* led red regler */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x66000000, valued);
																break;
															case 1:
																setdoubleproperty(userparam, 0x66000001, valued);
																break;
														}
												}
												break;
												case 0x80000016: /* led wirt regler */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x66000000, valued);
																break;
															case 1:
																setdoubleproperty(userparam, 0x66000001, valued);
																break;
														}
												}
												break;
												case 0x80000008: /* spannungsymbol */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued * 1000, technology[0]);
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																// staticv0 keeps the ly 1 value so ly 2 can compare
																// against it, which relies on ly 1 coming first in
																// the same object. For example, 1.2 then 1.5 gives
																// 1200 < 1500, so flag 0x60000002 is set to 1.
																staticv0 = valued * 1000;
																break;
															case 2:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued * 1000, technology[1]);
																setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																double v11 = valued * 1000;
																setintproperty((int)userparam, 0x60000002, staticv0 < v11 ? 1 : 0);
																break;
														}
												}
												break;
												case 0x80000009: /* programable voltage source */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued * 1000, technology[0]);
																break;
															case 2:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued * 1000, technology[1]);
																break;
															case 3:
																setdoubleproperty(userparam, 0x60000003, valued);
																break;
														}
												}
												break;

												// Unlike the types above, LED values are written as
												// they are, without the factor of 1000.
												case 0x80000005: /* led */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued, technology[0]);
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																break;
															case 1:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued, technology[0]);
																setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																break;
														}
												}
												break;
												case 0x80000014: /* analogindikator */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued, technology[0]);
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																break;
															case 2:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued, technology[0]);
																setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																break;
															case 3:
																// The ly 3 value is cut to an int before it is
																// stored as a property.
																setintproperty((int)userparam, 0x60000002, (int)valued);
																break;
														}
												}
												break;
												case 0x80000015: /* digital output */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued, technology[0]);
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																break;
															case 2:
																setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued, technology[0]);
																setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																break;
															case 3:
																setintproperty((int)userparam, 0x60000002, (int)valued);
																break;
														}
												}
												break;
												// When getmatrixconnexions returns order 1, ly 1
												// sets both flags from one value and writes no pin,
												// and ly 2 does nothing.
												case 0xC0000006: /* one line measure */
												{
														uint order = 0;
														getmatrixconnexions(userparam, ref order, ref connexionx, ref connexiony, ref technology);
														switch (ly)
														{
															case 0:
																setdoubleproperty(userparam, 0x000202, valued);
																break;
															case 1:
																if (order != 1)
																{
																	setmatrixfuturevalue((int)connexionx[0], (int)connexiony[0], valued, technology[0]);
																}
																setintproperty((int)userparam, 0x60000000, valued > 0.01 ? 1 : 0);
																if (order == 1)
																{
																	setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																}
																break;
															case 2:
																if (order != 1)
																{
																	setmatrixfuturevalue((int)connexionx[1], (int)connexiony[1], valued, technology[0]);
																	setintproperty((int)userparam, 0x60000001, valued > 0.01 ? 1 : 0);
																}
																break;
															case 3:
																setintproperty((int)userparam, 0x60000002, (int)valued);
																break;
														}
												}
												break;
											}
										}
									}
									// Once all objects are read, phase 4 makes run either re-init
									// or request the next values.
									yphase = 4;
									return;
								}
								else if (t == 0x2222AACC)
								{
									// The acknowledgment is accepted only in phase 1 and only with
									// an 8-byte body and a status of zero, and it then moves to
									// phase 2. In every other case it logs the error and leaves
									// the phase unchanged.
									if (yphase != 1)
									{
										UnityEngine.Debug.LogError("ygetanswer error#3");
										return;
									}
									if (s == 8)
									{
										int offset = 0;
										uint userparam = BitConverter.ToUInt32(ByteBuffer, offset);
										offset += 4;
										uint status = BitConverter.ToUInt32(ByteBuffer, offset);
										if (status != 0)
										{
											UnityEngine.Debug.LogError("ygetanswer error#4:" + (int)status);
											return;
										}
									}
									else
									{
										UnityEngine.Debug.LogError("ygetanswer error#5");
										return;
									}
									yphase = 2;
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Stores the value under 0x102. When its size is 1e7 or more, it sets 0x103 to 1 and
		/// returns -1; otherwise it clears 0x103 and returns 0. For example, -2e7 gives -1.
		/// </summary>
		private int writeintensity(uint userparam, double value)
		{
			setdoubleproperty(userparam, 0x102, value);
			if (Math.Abs(value) >= 1E+7)
			{
				setintproperty((int)userparam, 0x103, 1);
				return -1;
			}
			else
			{
				setintproperty((int)userparam, 0x103, 0);
				return 0;
			}
		}

		public void updatepropvalve(int model, uint userparam, double value)
		{
			// Model 1 does nothing, model 8 only stores the property, and the other models store
			// it and send two or three resistance commands.
			switch (model)
			{
				case 0:
				case 2:
				case 3:
				case 5:
					{
						setdoubleproperty(userparam, 0x50000020, value / 10);

						/* write yengine */
						var valuet = value / 10;
						// The position value/10 is clamped to 0..1, and anything above 0.99999
						// snaps to 1, so the exact end cases below can match.
						if (valuet < 0)
							valuet = 0;
						if (valuet > 0.99999)
							valuet = 1;
						double r1, r2;
						if (valuet == 0)
						{
							r1 = 0.0000001;
							r2 = 100000000;
						}
						else if (valuet == 1)
						{
							r1 = 100000000;
							r2 = 0.0000001;
						}
						else
						{
							// Between the ends, the two resistances split 100 by position, each
							// with a floor of 1e-7; for example, value 4 gives 0.4, so r1 is 40
							// and r2 is 60.
							r1 = valuet * 100;
							if (r1 < 0.0000001)
								r1 = 0.0000001;
							r2 = (1 - valuet) * 100;
							if (r2 < 0.0000001)
								r2 = 0.0000001;
						}
						// Each command is 28 bytes: tag 0x1111AB13, length 28, count 1, userparam,
						// element index and a double. Element 0 gets r1 and element 1 gets r2.
						byte[] bbtmp = new byte[4 * 7];
						Array.Copy(BitConverter.GetBytes((uint)0x1111AB13), 0, bbtmp, 0, 4);
						Array.Copy(BitConverter.GetBytes((uint)28), 0, bbtmp, 4, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp, 8, 4);
						Array.Copy(BitConverter.GetBytes(userparam), 0, bbtmp, 12, 4);
						Array.Copy(BitConverter.GetBytes(0), 0, bbtmp, 16, 4);
						Array.Copy(BitConverter.GetBytes(r1), 0, bbtmp, 20, 8);
						writepipeclient(28, bbtmp);
						byte[] bbtmp1 = new byte[4 * 7];
						Array.Copy(BitConverter.GetBytes((uint)0x1111AB13), 0, bbtmp1, 0, 4);
						Array.Copy(BitConverter.GetBytes((uint)28), 0, bbtmp1, 4, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp1, 8, 4);
						Array.Copy(BitConverter.GetBytes(userparam), 0, bbtmp1, 12, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp1, 16, 4);
						Array.Copy(BitConverter.GetBytes(r2), 0, bbtmp1, 20, 8);
						writepipeclient(28, bbtmp1);


					}
					break;
				case 1:
					break;
				case 4:
				case 6:
				case 7:
					{
						setdoubleproperty(userparam, 0x50000020, -1 + value / 5);

						// The position value/5 is clamped to 0..2, while the stored property is -1
						// + value/5, which gives -1..1. Results from 0.95 to 1.05 snap to the
						// middle state.
						var valuet = value / 5;
						if (valuet < 0)
							valuet = 0;
						if (valuet > 1.99999)
							valuet = 2;
						double r1, r2, r3;
						if (valuet == 0)
						{
							r1 = 0.0000001;
							r2 = 100000000;
							r3 = 100000000;
						}
						else if (valuet >= 0.95 && valuet <= 1.05)
						{
							r1 = 100000000;
							r2 = 0.0000001;
							r3 = 100000000;
						}
						else if (valuet == 2)
						{
							r1 = 100000000;
							r2 = 100000000;
							r3 = 0.0000001;
						}
						else if (valuet < 1)
						{
							r1 = valuet * 100;
							if (r1 < 0.0000001)
								r1 = 0.0000001;
							r2 = (1 - valuet) * 100;
							if (r2 < 0.0000001)
								r2 = 0.0000001;
							r3 = 100000000;
						}
						else
						{
							// Above the middle, the position is shifted down by 1 and split
							// between r2 and r3. For example, value 7.5 gives 1.5, then 0.5, so r2
							// and r3 are each 50.
							valuet -= 1;
							r1 = 10000000;
							r2 = valuet * 100;
							if (r2 < 0.0000001)
								r2 = 0.0000001;
							r3 = (1 - valuet) * 100;
							if (r3 < 0.0000001)
								r3 = 0.0000001;
						}
						// Element 0 gets r1, element 1 gets r3 and element 2 gets r2, each in the
						// same 28-byte layout as the two-way case.
						byte[] bbtmp = new byte[4 * 7];
						Array.Copy(BitConverter.GetBytes((uint)0x1111AB13), 0, bbtmp, 0, 4);
						Array.Copy(BitConverter.GetBytes((uint)28), 0, bbtmp, 4, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp, 8, 4);
						Array.Copy(BitConverter.GetBytes(userparam), 0, bbtmp, 12, 4);
						Array.Copy(BitConverter.GetBytes(0), 0, bbtmp, 16, 4);
						Array.Copy(BitConverter.GetBytes(r1), 0, bbtmp, 20, 8);
						writepipeclient(28, bbtmp);
						byte[] bbtmp1 = new byte[4 * 7];
						Array.Copy(BitConverter.GetBytes((uint)0x1111AB13), 0, bbtmp1, 0, 4);
						Array.Copy(BitConverter.GetBytes((uint)28), 0, bbtmp1, 4, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp1, 8, 4);
						Array.Copy(BitConverter.GetBytes(userparam), 0, bbtmp1, 12, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp1, 16, 4);
						Array.Copy(BitConverter.GetBytes(r3), 0, bbtmp1, 20, 8);
						writepipeclient(28, bbtmp1);
						byte[] bbtmp2 = new byte[4 * 7];
						Array.Copy(BitConverter.GetBytes((uint)0x1111AB13), 0, bbtmp2, 0, 4);
						Array.Copy(BitConverter.GetBytes((uint)28), 0, bbtmp2, 4, 4);
						Array.Copy(BitConverter.GetBytes((uint)1), 0, bbtmp2, 8, 4);
						Array.Copy(BitConverter.GetBytes(userparam), 0, bbtmp2, 12, 4);
						Array.Copy(BitConverter.GetBytes((uint)2), 0, bbtmp2, 16, 4);
						Array.Copy(BitConverter.GetBytes(r2), 0, bbtmp2, 20, 8);
						writepipeclient(28, bbtmp2);
					}
					break;
				case 8:
					setdoubleproperty(userparam, 0x50000020, -1 + value / 5);

					break;
			}
		}
	}
}
