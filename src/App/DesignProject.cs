/*
 * Holds a multi-page design together with the pictures it uses, and reads and writes it as one
 * binary project file. Pictures are keyed by an id string, and every per-picture map (on-screen
 * bitmap, temp file path, file name, time, pixel size) uses that id. Writing lays down a header,
 * the design as indented JSON, each picture's bytes, a reference table of offsets, lengths and
 * MD5s, and a fixed-size trailer pointing at the table; reading walks back from the trailer and
 * checks each MD5 before use. Loaded picture bytes go to temp files, and ReloadImages then hands
 * the on-screen bitmaps to the shapes that name those ids.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace App
{
	public class DesignProject
	{
		public List<DrawingSheet> Pages;
		public Viewport Settings;
		/// <summary>
		/// Ordered picture ids; on load, position i in this list is paired with the i-th image
		/// entry of the reference table, so order matters.
		/// </summary>
		public List<string> ImageIds;
		/// <summary>
		/// The per-picture maps below are keyed by the ids in ImageIds; RemoveImage and AddImage
		/// keep all of them in step with that list.
		/// </summary>
		public Dictionary<string, BitmapImage> OnScreenImages;
		public Dictionary<string, string> TempFilePaths;
		public Dictionary<string, string> ImageFileNames;
		public Dictionary<string, DateTime> ImageTimes;
		public Dictionary<string, Size2D> ImageSizes;
		public string Description;
		/// <summary>
		/// Index into Pages used by CurrentPage; it must stay below Pages.Count or CurrentPage
		/// throws.
		/// </summary>
		public int PageIndex;
		public bool HasChanges;
		// Raised once for every picture added; the preview cache keeps the value per preview.
		public int ImageVersion;

		/// <summary>
		/// A new project starts with one empty sheet, so CurrentPage is valid straight away.
		/// </summary>
		public DesignProject()
		{
			Settings = Viewport.CreateDefault ();
			Pages = new List<DrawingSheet> ();
			Pages.Add (new DrawingSheet ());
			ImageIds = new List<string> ();
			OnScreenImages = new Dictionary<string, BitmapImage> ();
			TempFilePaths = new Dictionary<string, string> ();
			ImageFileNames = new Dictionary<string, string> ();
			ImageTimes = new Dictionary<string, DateTime> ();
			ImageSizes = new Dictionary<string, Size2D> ();
			Description = "";
			PageIndex = 0;
			HasChanges = false;
		}

		public DrawingSheet CurrentPage {
			get{ return Pages [PageIndex]; }
		}

		/// <summary>
		/// Sheets are cloned one by one, while Settings and the BitmapImage values are the same
		/// references as in the source; the maps themselves are new, so adding or removing ids on
		/// the clone leaves the source alone. PageIndex and HasChanges are not carried over, so the
		/// clone starts at page 0 with no changes.
		/// </summary>
		public DesignProject Clone()
		{
			DesignProject clone = new DesignProject ();
			clone.Pages.Clear ();
			foreach (DrawingSheet page in Pages) {
				clone.Pages.Add (page.Clone());
			}
			clone.Settings = Settings;
			clone.ImageIds.Clear ();
			clone.ImageIds.AddRange (ImageIds);
			clone.OnScreenImages.Clear ();
			foreach (KeyValuePair<string, BitmapImage> keyValuePair in OnScreenImages) {
				clone.OnScreenImages.Add (keyValuePair.Key, keyValuePair.Value);
			}
			clone.TempFilePaths.Clear ();
			foreach (KeyValuePair<string, string> keyValuePair in TempFilePaths) {
				clone.TempFilePaths.Add (keyValuePair.Key, keyValuePair.Value);
			}
			clone.ImageFileNames.Clear ();
			foreach (KeyValuePair<string, string> keyValuePair in ImageFileNames) {
				clone.ImageFileNames.Add (keyValuePair.Key, keyValuePair.Value);
			}
			clone.ImageTimes.Clear ();
			foreach (KeyValuePair<string, DateTime> keyValuePair in ImageTimes) {
				clone.ImageTimes.Add (keyValuePair.Key, keyValuePair.Value);
			}
			clone.ImageSizes.Clear ();
			foreach (KeyValuePair<string, Size2D> keyValuePair in ImageSizes) {
				clone.ImageSizes.Add (keyValuePair.Key, keyValuePair.Value);
			}
			clone.Description = Description;
			return clone;
		}

		/// <summary>
		/// Returns null on success, otherwise a map with title, message and debug texts. Checks run
		/// outermost first: size, magic bytes, version, trailer, table range and MD5, design data
		/// range and MD5, then each picture. Once the JSON has been applied, a later failure
		/// returns with pages and ids already replaced.
		/// </summary>
		public Dictionary<string, string> ReadProjectFile(byte[] fileData)
		{
			Dictionary<string, string> result;
			if (fileData == null || fileData.Length == 0) {
				result = new Dictionary<string, string> {
					{
						"PROJECT_FILE_ERROR_TITLE_KEY",
						"Project file is empty."
					},
					{
						"PROJECT_FILE_ERROR_MESSAGE_KEY",
						"Project file is empty."
					},
					{
						"PROJECT_FILE_ERROR_DEBUG_KEY",
						"Project file is empty."
					}
				};
			} else {
				// 2144 is the fixed header (16 magic + 16 version + 16 header value + 1024
				// reserved = 1072) plus the 1072-byte trailer, so anything shorter cannot hold
				// both.
				if (fileData.Length < 2144) {
					result = new Dictionary<string, string> {
						{
							"PROJECT_FILE_ERROR_TITLE_KEY",
							"Project file is corrupt."
						},
						{
							"PROJECT_FILE_ERROR_MESSAGE_KEY",
							"Project file is corrupt."
						},
						{
							"PROJECT_FILE_ERROR_DEBUG_KEY",
							"Project file length is less than (PROJECT_FILE_HEADER_LENGTH + PROJECT_FILE_TRAILER_LENGTH)."
						}
					};
				} else {
					byte[] magic = CodeFormatter.HexToBytes("883623BD514F429CBC6D9B0B466E7F5E");
					if (!CodeFormatter.BytesEqual(magic, 0, magic.Length, fileData, 0, magic.Length)) {
						result = new Dictionary<string, string> {
							{
								"PROJECT_FILE_ERROR_TITLE_KEY",
								"Project file is corrupt."
							},
							{
								"PROJECT_FILE_ERROR_MESSAGE_KEY",
								"Project file is corrupt."
							},
							{
								"PROJECT_FILE_ERROR_DEBUG_KEY",
								"Project file beginner doesn't match"
							}
						};
					} else {
						// Every integer field is read as a 16-byte block, matching the 16-byte
						// steps of the layout WriteProjectFile produces.
						int version = CodeFormatter.BytesToInt (CodeFormatter.SubArray (fileData, 16, 16));
						// Files of version 2 or lower are accepted; the writer always stamps 2.
						if (version > 2) {
							result = new Dictionary<string, string> {
								{
									"PROJECT_FILE_ERROR_TITLE_KEY",
									"Project Designed With Newer Software Versions"
								},
								{
									"PROJECT_FILE_ERROR_MESSAGE_KEY",
									"This project has been designed using a newer version of this software. Please update to the latest version of this software to open this project."
								},
								{
									"PROJECT_FILE_ERROR_DEBUG_KEY",
									""
								}
							};
						} else {
							int headerValue = CodeFormatter.BytesToInt (CodeFormatter.SubArray (fileData, 32, 16));
							// The trailer is the last 1072 bytes: table offset (16), table length
							// (16), table MD5 (16) and 1024 zero bytes.
							byte[] trailer = CodeFormatter.SubArray (fileData, fileData.Length - 1072, 1072);
							int tableOffset = CodeFormatter.BytesToInt (CodeFormatter.SubArray (trailer, 0, 16));
							int tableLength = CodeFormatter.BytesToInt (CodeFormatter.SubArray (trailer, 16, 16));
							byte[] tableMd5 = CodeFormatter.SubArray (trailer, 32, 16);
							// The table must hold at least the design-data entry's offset, length
							// and MD5 (48 bytes) and lie wholly inside the file.
							if (tableLength < 48 || !IsInRange (fileData, tableOffset, tableLength)) {
								return new Dictionary<string, string> {
									{
										"PROJECT_FILE_ERROR_TITLE_KEY",
										"Project file is corrupt."
									},
									{
										"PROJECT_FILE_ERROR_MESSAGE_KEY",
										"Project file is corrupt."
									},
									{
										"PROJECT_FILE_ERROR_DEBUG_KEY",
										"Reference table is out of range."
									}
								};
							}
							byte[] table = CodeFormatter.SubArray (fileData, tableOffset, tableLength);
							if (!CodeFormatter.BytesEqual (tableMd5, CodeFormatter.ComputeMd5 (table))) {
								result = new Dictionary<string, string> {
									{
										"PROJECT_FILE_ERROR_TITLE_KEY",
										"Project file is corrupt."
									},
									{
										"PROJECT_FILE_ERROR_MESSAGE_KEY",
										"Project file is corrupt."
									},
									{
										"PROJECT_FILE_ERROR_DEBUG_KEY",
										"Reference table md5 doesn't match."
									}
								};
							} else {
								// The first table entry describes the design JSON; picture entries
								// follow in 112-byte steps.
								int dataOffset = CodeFormatter.BytesToInt (CodeFormatter.SubArray (table, 0, 16));
								int dataLength = CodeFormatter.BytesToInt (CodeFormatter.SubArray (table, 16, 16));
								byte[] dataMd5 = CodeFormatter.SubArray (table, 32, 16);
								if (!IsInRange (fileData, dataOffset, dataLength)) {
									return new Dictionary<string, string> {
										{
											"PROJECT_FILE_ERROR_TITLE_KEY",
											"Project file is corrupt."
										},
										{
											"PROJECT_FILE_ERROR_MESSAGE_KEY",
											"Project file is corrupt."
										},
										{
											"PROJECT_FILE_ERROR_DEBUG_KEY",
											"Design data is out of range."
										}
									};
								}
								byte[] designData = CodeFormatter.SubArray (fileData, dataOffset, dataLength);
								if (!CodeFormatter.BytesEqual (dataMd5, CodeFormatter.ComputeMd5 (designData))) {
									result = new Dictionary<string, string> {
										{
											"PROJECT_FILE_ERROR_TITLE_KEY",
											"Project file is corrupt."
										},
										{
											"PROJECT_FILE_ERROR_MESSAGE_KEY",
											"Project file is corrupt."
										},
										{
											"PROJECT_FILE_ERROR_DEBUG_KEY",
											"Design data md5 doesn't match."
										}
									};
								} else {
									string json = Encoding.UTF8.GetString(designData);
									Dictionary<object, object> dictionary = JsonConvert.DeserializeObject<Dictionary<object, object>> (json);
									FromDictionary(dictionary);
									// Each table entry is 112 bytes (offset, length, MD5 of 16
									// each plus 64 padding), and the first is the design data. For
									// example, a 336-byte table gives 336 / 112 - 1 = 2 pictures,
									// and a 48-byte table gives 0.
									int imageCount = tableLength / 112 - 1;
									for (int i = 0; i < imageCount; i++) {
										int imageOffset = CodeFormatter.BytesToInt (CodeFormatter.SubArray (table, (i + 1) * 112, 16));
										int imageLength = CodeFormatter.BytesToInt (CodeFormatter.SubArray (table, (i + 1) * 112 + 16, 16));
										byte[] imageMd5 = CodeFormatter.SubArray (table, (i + 1) * 112 + 32, 16);
										// A table entry without a matching id from the JSON counts
										// as corruption, as does a range outside the file.
										if (i >= this.ImageIds.Count || !IsInRange (fileData, imageOffset, imageLength)) {
											return new Dictionary<string, string> {
												{
													"PROJECT_FILE_ERROR_TITLE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_MESSAGE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_DEBUG_KEY",
													"Image data is out of range. " + i
												}
											};
										}
										byte[] imageData = CodeFormatter.SubArray (fileData, imageOffset, imageLength);
										if (!CodeFormatter.BytesEqual (imageMd5, CodeFormatter.ComputeMd5 (imageData))) {
											return new Dictionary<string, string> {
												{
													"PROJECT_FILE_ERROR_TITLE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_MESSAGE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_DEBUG_KEY",
													"Image data md5 doesn't match. " + i
												}
											};
										}
										string imageId = this.ImageIds[i];
										// The id stored in the JSON must equal the hex MD5 of the
										// picture bytes, tying each id to its content.
										if (!imageId.Equals (CodeFormatter.ToHexString (imageMd5))) {
											return new Dictionary<string, string> {
												{
													"PROJECT_FILE_ERROR_TITLE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_MESSAGE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_DEBUG_KEY",
													"Image md5 from json doesn't match md5 of image data. " + i
												}
											};
										}
										Dictionary<object, object> savedImage = SaveImageToTempFile (imageData);
										if (savedImage == null) {
											return new Dictionary<string, string> {
												{
													"PROJECT_FILE_ERROR_TITLE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_MESSAGE_KEY",
													"Project file is corrupt."
												},
												{
													"PROJECT_FILE_ERROR_DEBUG_KEY",
													"Image can't be saved to temp file. " + i
												}
											};
										}
										// The bitmap and temp path are filled here, so every id in
										// ImageIds has an on-screen image before ReloadImages
										// looks them up.
										this.OnScreenImages [imageId] = (BitmapImage)savedImage ["SAVE_IMAGE_FUNC_ONSCREEN_IMAGE_KEY"];
										this.TempFilePaths [imageId] = (string)savedImage ["SAVE_IMAGE_FUNC_TEMP_FILEPATH_KEY"];
									}
									// Shapes deserialised from JSON carry only ids; this attaches
									// the bitmaps just loaded.
									this.ReloadImages();
									result = null;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The last test is written as length &lt;= data.Length - offset instead of offset + length
		/// &lt;= data.Length so large values cannot overflow int; offset 10 and length int.MaxValue
		/// would wrap to a negative sum and pass the second form.
		/// </summary>
		private static bool IsInRange(byte[] data, int offset, int length)
		{
			return offset >= 0 && length >= 0 && offset <= data.Length && length <= data.Length - offset;
		}

		/// <summary>
		/// Walks every shape on every page and restores bitmaps for single pictures, frames and
		/// each grid cell; any id missing from OnScreenImages makes the dictionary lookup throw.
		/// </summary>
		public void ReloadImages()
		{
			foreach (DrawingSheet page in this.Pages) {
				foreach (DrawingObject shape in page.Shapes) {
					// Kind selects the concrete shape class for the cast: Multiply is
					// PlainPicture, Darken is PlainFrame and Overlay is GridLayout, the same
					// mapping used in RemoveImage.
					if (shape.Kind == BlendMode.Multiply) {
						this.RestoreImage (((PlainPicture)shape).Settings);
					} else if (shape.Kind == BlendMode.Darken) {
						this.RestoreImage (((PlainFrame)shape).Picture);
					} else if (shape.Kind == BlendMode.Overlay) {
						List<GridCell> cells = ((GridLayout)shape).cells;
						foreach (GridCell cell in cells) {
							this.RestoreImage (cell.Image);
						}
					}
				}
			}
		}

		public void RestoreImage(PictureSettings settings)
		{
			if (!settings.HasNoImage) {
				settings.Image = OnScreenImages [settings.ImageId];
			}
		}

		/// <summary>
		/// Drops the id at index from the list and every map, then removes standalone pictures
		/// showing it and empties frames and grid cells that show it, leaving those shapes in
		/// place.
		/// </summary>
		public void RemoveImage(int index)
		{
			string imageId = this.ImageIds [index];
			this.ImageIds.RemoveAt (index);
			this.OnScreenImages.Remove (imageId);
			this.TempFilePaths.Remove (imageId);
			this.ImageFileNames.Remove (imageId);
			this.ImageTimes.Remove (imageId);
			this.ImageSizes.Remove (imageId);
			foreach (DrawingSheet page in this.Pages) {
				// Matches are gathered first and removed after the index loop, so the list is not
				// shortened while it is being walked.
				List<PlainPicture> removedPictures = new List<PlainPicture> ();
				for (int i = 0; i < page.Shapes.Count; i++) {
					DrawingObject shape = page.Shapes [i];
					if (shape.Kind == BlendMode.Multiply) {
						PlainPicture picture = (PlainPicture)shape;
						if (!picture.Settings.HasNoImage && picture.Settings.ImageId.Equals (imageId)) {
							removedPictures.Add (picture);
						}
					} else if (shape.Kind == BlendMode.Darken) {
						this.ClearImageReferences (imageId, ((PlainFrame)shape).Picture);
					} else if (shape.Kind == BlendMode.Overlay) {
						List<GridCell> cells = ((GridLayout)shape).cells;
						foreach (GridCell cell in cells) {
							this.ClearImageReferences (imageId, cell.Image);
						}
					}
				}
				foreach (PlainPicture picture in removedPictures) {
					page.Shapes.Remove (picture);
				}
			}
		}

		public string GetPageName()
		{
			return this.CurrentPage.DescribeSelection();
		}

		/// <summary>
		/// Settings not showing imageId are left untouched; a match loses its id and bitmap and
		/// gets a 0 by 0 size.
		/// </summary>
		public void ClearImageReferences(string imageId, PictureSettings settings)
		{
			if (!settings.HasNoImage && settings.ImageId.Equals (imageId)) {
				settings.ImageId = null;
				settings.Image = null;
				settings.ImageSize = new Size2D (0.0, 0.0);
			}
		}

		/// <summary>
		/// Writes the bytes to a new temp file named from a fresh GUID and returns its MD5 hex,
		/// on-screen bitmap, path and original pixel size, or null if the bytes are empty, the
		/// write fails or either bitmap load fails.
		/// </summary>
		public static Dictionary<object, object> SaveImageToTempFile(byte[] imageData)
		{
			Dictionary<object, object> result;
			if (imageData == null || imageData.Length == 0) {
				result = null;
			} else {
				string tempPath = Path.GetTempPath ();
				Guid guid = Guid.NewGuid ();
				string filePath = tempPath + "AA-" + guid.ToString ();
				try {
					File.WriteAllBytes (filePath, imageData);
				} catch (Exception) {
					result = null;
					return result;
				}
				// The first load supplies the original pixel size; the second, with false and
				// 1024, supplies the bitmap kept for on-screen use.
				BitmapImage bitmapImage = CodeFormatter.LoadBitmap (filePath, true, -1);
				if (bitmapImage != null) {
					Size2D originalSize = new Size2D (bitmapImage.PixelWidth, bitmapImage.PixelHeight);
					BitmapImage onScreenImage = CodeFormatter.LoadBitmap (filePath, false, 1024);
					if (onScreenImage != null) {
						string md5 = CodeFormatter.ToHexString (CodeFormatter.ComputeMd5 (imageData));
						return new Dictionary<object, object> {
							{
								"SAVE_IMAGE_FUNC_MD5_KEY",
								md5
							},
							{
								"SAVE_IMAGE_FUNC_ONSCREEN_IMAGE_KEY",
								onScreenImage
							},
							{
								"SAVE_IMAGE_FUNC_TEMP_FILEPATH_KEY",
								filePath
							},
							{
								"SAVE_IMAGE_FUNC_ORIGINAL_IMAGE_SIZE_KEY",
								originalSize
							}
						};
					}
				}
				// A file that no bitmap could be read from is not kept.
				File.Delete (filePath);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Builds the layout ReadProjectFile expects, with position tracking the bytes appended so
		/// far so the table can record absolute offsets.
		/// </summary>
		public byte[] WriteProjectFile()
		{
			ByteChunkBuffer buffer = new ByteChunkBuffer ();
			int position = 0;
			byte[] magic = CodeFormatter.HexToBytes ("883623BD514F429CBC6D9B0B466E7F5E");
			buffer.AppendChunk (magic);
			position += magic.Length;
			byte[] versionBytes = CodeFormatter.IntToBytes (2);
			buffer.AppendChunk (versionBytes);
			position += versionBytes.Length;
			byte[] headerValueBytes = CodeFormatter.IntToBytes (1);
			buffer.AppendChunk (headerValueBytes);
			position += headerValueBytes.Length;
			// The 16 + 16 + 16 + 1024 bytes written up to here form the 1072-byte header the
			// reader's minimum size accounts for.
			byte[] reserved = new byte[1024];
			buffer.AppendChunk (reserved);
			position += reserved.Length;
			byte[] separator = CodeFormatter.HexToBytes ("A31A92836EA743EB9D4FCB93320D231100057D49F1184E219CA26F0EA6E3B27A105263C7D88E48518F33B83CC46B9F03D49629753DDA4FC1B325BC3472A7E0A7");
			buffer.AppendChunk (separator);
			position += separator.Length;
			// Design data starts after the header and one 64-byte separator, so dataOffset is 1072
			// + 64 = 1136.
			int dataOffset = position;
			byte[] designData = this.GetJsonBytes ();
			buffer.AppendChunk (designData);
			position += designData.Length;
			int dataLength = designData.Length;
			ByteChunkBuffer table = new ByteChunkBuffer ();
			table.AppendChunk (CodeFormatter.IntToBytes (dataOffset));
			table.AppendChunk (CodeFormatter.IntToBytes (dataLength));
			table.AppendChunk (CodeFormatter.ComputeMd5 (designData));
			// 64 zero bytes pad each 48-byte table entry to the 112-byte stride the reader steps
			// by.
			table.AppendChunk (new byte[64]);
			// Pictures are written in ImageIds order, the order the reader uses to pair table
			// entries with ids. Each picture is read from its temp file and preceded by a
			// separator.
			foreach (string imageId in this.ImageIds) {
				buffer.AppendChunk (separator);
				position += separator.Length;
				int imageOffset = position;
				byte[] imageData = null;
				if (this.TempFilePaths.ContainsKey (imageId)) {
					imageData = File.ReadAllBytes (this.TempFilePaths [imageId]);
				}
				buffer.AppendChunk (imageData);
				position += imageData.Length;
				table.AppendChunk (CodeFormatter.IntToBytes (imageOffset));
				table.AppendChunk (CodeFormatter.IntToBytes (imageData.Length));
				table.AppendChunk (CodeFormatter.ComputeMd5 (imageData));
				table.AppendChunk (new byte[64]);
			}
			buffer.AppendChunk (separator);
			position += separator.Length;
			int tableOffset = position;
			buffer.AppendChunk (table.Data);
			position += table.TotalLength;
			buffer.AppendChunk (separator);
			position += separator.Length;
			// The trailer goes last and is fixed at 1072 bytes, so the reader can find it from the
			// file length alone.
			ByteChunkBuffer trailer = new ByteChunkBuffer ();
			trailer.AppendChunk (CodeFormatter.IntToBytes (tableOffset));
			trailer.AppendChunk (CodeFormatter.IntToBytes (table.TotalLength));
			trailer.AppendChunk (CodeFormatter.ComputeMd5 (table.Data));
			trailer.AppendChunk (new byte[1024]);
			buffer.AppendChunk (trailer.Data);
			position += trailer.TotalLength;
			return buffer.Data;
		}

		public BitmapImage LoadImageFromTempFile(string imageId)
		{
			return CodeFormatter.LoadBitmap (this.TempFilePaths[imageId], true, -1);
		}

		/// <summary>
		/// An id already present is ignored, so the first registration's bitmap, path, name, time
		/// and size are kept.
		/// </summary>
		public void AddImage(string imageId, BitmapImage onScreenImage, string tempFilePath, string fileName, DateTime fileTime, Size2D originalImageSize)
		{
			CodeFormatter.Log(string.Concat(new object[]{"originalImageSize.width:", originalImageSize.Width, " originalImageSize.height:", originalImageSize.Height}));
			if (!this.ImageIds.Contains (imageId)) {
				this.ImageIds.Add (imageId);
				this.OnScreenImages [imageId] = onScreenImage;
				this.TempFilePaths [imageId] = tempFilePath;
				this.ImageFileNames [imageId] = fileName;
				this.ImageTimes [imageId] = fileTime;
				this.ImageSizes [imageId] = originalImageSize;
			}
		}

		/// <summary>
		/// The page draws itself first; trial text and watermark go on top only for output
		/// rendering when the license state is Expired, and the text is added only when
		/// License.IsValid() also returns true.
		/// </summary>
		public void RenderPage(ContainerVisual container, double width, double height, bool forOutput, double offsetX, double offsetY, BackgroundWorker worker)
		{
			this.CurrentPage.Render(container, width, height, this.Settings, forOutput, offsetX, offsetY, worker, this);
			if (forOutput && License.GetState() == ZoomLevel.Expired) {
				if (License.IsValid()) {
					this.DrawTrialText (container, width, height, forOutput);
				}
				this.DrawWatermark (container, width, height, forOutput);
			}
		}

		/// <summary>
		/// Tiles the text in a grid, alternating black and white copies. The font scales with the
		/// shorter side, for example 1200 by 1800 gives 50 * 1200 / 1800 ≈ 33.3. Columns are how
		/// many text widths fit across, rows are how many text heights fit down divided by 6, and
		/// both are at least 1.
		/// </summary>
		public void DrawTrialText(ContainerVisual container, double width, double height, bool forOutput)
		{
			string text = "Trial Expired, Buy from: www.product-site.example";
			double shortSide = (width < height) ? width : height;
			double fontSize = 50.0 * (shortSide / 1800.0);
			FormattedText formattedText = new FormattedText (text, CultureInfo.InstalledUICulture, FlowDirection.LeftToRight, new Typeface (new FontFamily ("Georgia"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), fontSize, new SolidColorBrush (Color.FromRgb (0, 0, 0)));
			FormattedText formattedText2 = new FormattedText (text, CultureInfo.InstalledUICulture, FlowDirection.LeftToRight, new Typeface (new FontFamily ("Georgia"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), fontSize, new SolidColorBrush (Color.FromRgb (byte.MaxValue, byte.MaxValue, byte.MaxValue)));
			int columns = (int)(width / formattedText.Width);
			if (columns < 1) {
				columns = 1;
			}
			int rows = (int)(height / formattedText.Height);
			rows /= 6;
			if (rows < 1) {
				rows = 1;
			}
			bool useLight = false;
			for (int i = 0; i < columns; i++) {
				for (int j = 0; j < rows; j++) {
					DrawingVisual drawingVisual = new DrawingVisual ();
					using (DrawingContext drawingContext = drawingVisual.RenderOpen ()) {
						// Each copy sits 10 units in from its cell's top-left corner, with cells
						// of width / columns by height / rows.
						Point point = new Point (10.0 + width / (double)columns * (double)i, 10.0 + height / (double)rows * (double)j);
						if (useLight) {
							drawingContext.DrawText (formattedText2, point);
						} else {
							drawingContext.DrawText (formattedText, point);
						}
					}
					container.Children.Add (drawingVisual);
					useLight = !useLight;
				}
			}
		}

		/// <summary>
		/// Draws the watermark at a third of the shorter side wide, height set from the bitmap's
		/// aspect ratio, 20 units from the bottom-right corner. For a 900 by 1200 page and a 400 by
		/// 200 pixel bitmap this is 300 by 150 at (580, 1030).
		/// </summary>
		public void DrawWatermark(ContainerVisual container, double width, double height, bool forOutput)
		{
			BitmapImage bitmapImage = new BitmapImage (new Uri ("pack://application:,,,/Images/watermark.png"));
			DrawingVisual drawingVisual = new DrawingVisual ();
			using (DrawingContext drawingContext = drawingVisual.RenderOpen ()) {
				if (bitmapImage != null) {
					double shortSide = (width < height) ? width : height;
					double w = shortSide / 3.0;
					double h = w * ((double)bitmapImage.PixelHeight * 1.0 / (double)bitmapImage.PixelWidth);
					drawingContext.DrawImage (bitmapImage, new Rect (width - 20.0 - w, height - 20.0 - h, w, h));
				} else {
					drawingContext.DrawRectangle (System.Windows.Media.Brushes.Black, null, new Rect (0.0, 0.0, width, height));
				}
			}
			container.Children.Add (drawingVisual);
		}

		/// <summary>
		/// The id must already be registered, since both map lookups throw on a missing key.
		/// </summary>
		public void PlaceImage(string imageId, Vector2D position, double width, double height)
		{
			Size2D originalSize = this.ImageSizes [imageId];
			BitmapImage bitmapImage = this.OnScreenImages [imageId];
			this.CurrentPage.UpdateImageAt(imageId, position, width, height, this.Settings, originalSize, bitmapImage);
		}

		public void PlaceElement(DrawingObject element, Vector2D position, double width, double height)
		{
			this.CurrentPage.AddShape(element, position, width, height, this.Settings);
		}

		/// <summary>
		/// Like PlaceImage, this needs the id in ImageSizes and OnScreenImages, and places the
		/// picture through the current sheet's AddImage.
		/// </summary>
		public void AddImageToPage(string imageId, double width, double height)
		{
			Size2D originalSize = this.ImageSizes [imageId];
			BitmapImage bitmapImage = this.OnScreenImages [imageId];
			this.CurrentPage.AddImage(imageId, bitmapImage, originalSize, width, height, this.Settings);
		}

		public void ClearSelections()
		{
			foreach (DrawingSheet page in this.Pages) {
				page.ClearSelection();
			}
		}

		public void ClearSelection()
		{
			this.CurrentPage.ClearSelection();
		}

		public void SelectLast()
		{
			this.CurrentPage.SelectLast();
		}

		public byte[] GetJsonBytes()
		{
			return Encoding.UTF8.GetBytes (this.GetJson ());
		}

		public string GetJson()
		{
			return JsonConvert.SerializeObject (this.ToDictionary (true), Formatting.Indented);
		}

		/// <summary>
		/// True is passed for file output by GetJson; the flag is handed down unchanged to each
		/// page and to Settings.
		/// </summary>
		public Dictionary<object, object> ToDictionary(bool forOutput)
		{
			return this.FillDictionary (new Dictionary<object, object> (), forOutput);
		}

		/// <summary>
		/// Short keys are the JSON field names FromDictionary reads back, so renaming one breaks
		/// loading of existing files.
		/// </summary>
		public virtual Dictionary<object, object> FillDictionary(Dictionary<object, object> dictionary, bool forOutput)
		{
			dictionary ["software_version"] = CodeFormatter.GetSoftwareVersion ();
			dictionary ["made_using"] = "Created using ObdaTia for Windows application from www.product-site.example";
			ArrayList pages = new ArrayList ();
			foreach (DrawingSheet page in this.Pages) {
				pages.Add (page.ToDictionary (forOutput));
			}
			dictionary ["pgs"] = pages;
			dictionary ["szz"] = this.Settings.ToDictionary (forOutput);
			dictionary ["iids"] = this.ImageIds;
			dictionary ["ifns"] = this.ImageFileNames;
			Dictionary<string, double> times = new Dictionary<string, double> ();
			// Times are stored as seconds since the Unix epoch in UTC; each id in ImageIds must
			// have an entry in ImageTimes or the lookup throws.
			foreach (string imageId in this.ImageIds) {
				DateTime epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				TimeSpan timeSpan = this.ImageTimes [imageId].ToUniversalTime () - epoch;
				times [imageId] = timeSpan.TotalSeconds;
			}
			dictionary ["iftms"] = times;
			Dictionary<string, Dictionary<object, object>> sizes = new Dictionary<string, Dictionary<object, object>> ();
			// Sizes are written only for ids that have one, so "ois" can hold fewer entries than
			// "iids".
			foreach (string imageId in this.ImageIds) {
				if (this.ImageSizes.ContainsKey (imageId)) {
					Size2D size = this.ImageSizes [imageId];
					sizes [imageId] = CodeFormatter.SizeToDictionary (size);
				}
			}
			dictionary ["ois"] = sizes;
			dictionary ["pjdes"] = this.Description;
			dictionary ["cpn"] = this.PageIndex;
			return dictionary;
		}

		/// <summary>
		/// Rebuilds pages, settings and the picture id list and metadata from a deserialised JSON
		/// map; bitmaps and temp paths are not touched here and come from ReadProjectFile. The keys
		/// pgs, szz, ifns, iftms and ois are required, while pjdes and cpn may be missing.
		/// </summary>
		public virtual void FromDictionary(Dictionary<object, object> dictionary)
		{
			// Pages is cleared before parsing, so an empty or missing "pgs" leaves no sheets at
			// all.
			this.Pages.Clear ();
			JArray pages = (JArray)dictionary ["pgs"];
			if (pages != null) {
				foreach (JObject jobject in pages) {
					DrawingSheet page = new DrawingSheet ();
					page.FromDictionary (jobject.ToObject<Dictionary<object, object>> ());
					this.Pages.Add (page);
				}
			}
			Viewport viewport = new Viewport ();
			viewport.FromDictionary (((JObject)dictionary ["szz"]).ToObject<Dictionary<object, object>> ());
			this.Settings = viewport;
			this.ImageIds.Clear ();
			JArray imageIds = (JArray)dictionary ["iids"];
			if (imageIds != null) {
				foreach (JValue jvalue in imageIds) {
					this.ImageIds.Add (jvalue.ToObject<string> ());
				}
			}
			this.ImageFileNames.Clear ();
			Dictionary<object, object> fileNames = ((JObject)dictionary ["ifns"]).ToObject<Dictionary<object, object>> ();
			foreach (KeyValuePair<object, object> keyValuePair in fileNames) {
				this.ImageFileNames [(string)keyValuePair.Key] = (string)keyValuePair.Value;
			}
			this.ImageTimes.Clear ();
			Dictionary<object, object> times = ((JObject)dictionary ["iftms"]).ToObject<Dictionary<object, object>> ();
			foreach (KeyValuePair<object, object> keyValuePair in times) {
				// The inverse of FillDictionary: seconds are added to the UTC epoch, so loaded
				// times come back as UTC values.
				DateTime epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				double seconds = Convert.ToDouble (keyValuePair.Value);
				TimeSpan value = TimeSpan.FromSeconds (seconds);
				this.ImageTimes [(string)keyValuePair.Key] = epoch + value;
			}
			this.ImageSizes.Clear ();
			Dictionary<object, object> sizes = ((JObject)dictionary ["ois"]).ToObject<Dictionary<object, object>> ();
			foreach (KeyValuePair<object, object> keyValuePair in sizes) {
				this.ImageSizes [(string)keyValuePair.Key] = CodeFormatter.SizeFromDictionary (((JObject)sizes [(string)keyValuePair.Key]).ToObject<Dictionary<object, object>> ());
			}
			if (dictionary.ContainsKey ("pjdes")) {
				this.Description = (string)dictionary ["pjdes"];
			} else {
				this.Description = "";
			}
			if (dictionary.ContainsKey ("cpn")) {
				// Json.NET reads JSON integers as long, hence the unbox to long before narrowing;
				// a missing "cpn" keeps the current PageIndex.
				this.PageIndex = (int)((long)dictionary ["cpn"]);
			}
		}
	}
}
