/*
 * Keeps a set of chart pages together with images keyed by string, and converts them to and from a
 * single binary archive. Serialize writes a prefix, two header integers, padding, the JSON of the
 * document, each image's raw bytes, an index of fixed-size records (offset, length, hash,
 * padding), and a trailer that points at the index. ParseArchive walks this in reverse: it checks
 * the header, reads the trailer, checks the index hash, checks the JSON, loads it with
 * LoadFromJson, and then checks each image record against imageIds. LoadImages then attaches the
 * loaded bitmaps to the page items. The key list must be loaded before the image records are read,
 * because records are matched to keys by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Layout
{
    /// <summary>
    /// Holds the pages, the per-key image maps (images, paths, imageFileNames, timestamps, sizes) and the
    /// active page index. Saves them with Serialize and restores them with ParseArchive. The keys
    /// in imageIds are what tie the maps together and order the image records in the archive.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Chart pages in display order. The constructor and Clone never leave this empty, but
        /// LoadFromJson can.
        /// </summary>
        public List<ChartRenderer> pages;

        /// <summary>
        /// Measurement settings passed to every page render and add call, and saved under their own
        /// JSON key.
        /// </summary>
        public Measurement options;

        /// <summary>
        /// Ordered image keys. This order decides where each image's bytes sit in the archive and
        /// which index record belongs to which key.
        /// </summary>
        public List<string> imageIds;

        /// <summary>
        /// Loaded bitmap for each key. LoadImage reads it by an item's ImagePath and throws if the
        /// key is absent.
        /// </summary>
        public Dictionary<string, BitmapImage> images;

        /// <summary>
        /// File path holding each key's image bytes. Serialize and GetImage read the file at this
        /// path; after ParseArchive it points at a temporary copy.
        /// </summary>
        public Dictionary<string, string> paths;

        /// <summary>
        /// File name stored per key. It is saved and loaded as a JSON map and has no other use
        /// here.
        /// </summary>
        public Dictionary<string, string> imageFileNames;

        /// <summary>
        /// Write time per key. FillJsonObject saves it as seconds since an epoch and LoadFromJson
        /// rebuilds it from those seconds.
        /// </summary>
        public Dictionary<string, DateTime> timestamps;

        /// <summary>
        /// Pixel size per key. It is optional in the JSON, and DrawImage and DrawCachedImage
        /// require it for the key they use.
        /// </summary>
        public Dictionary<string, Size2> sizes;

        /// <summary>
        /// Free text saved with the document. If the JSON has no entry for it, it loads as an empty
        /// string.
        /// </summary>
        public string description;

        /// <summary>
        /// Position in pages of the page that CurrentPage returns and that all drawing and add
        /// calls act on.
        /// </summary>
        public int pageIndex;

        /// <summary>
        /// Flag whose initial value comes from the value table. It is not saved, loaded or copied
        /// by Clone.
        /// </summary>
        public bool hasChanges;

        /// <summary>
        /// Indexes pages directly, so a pageIndex outside the list throws from the List indexer.
        /// ParseArchive checks the range after loading for this reason.
        /// </summary>
        public ChartRenderer CurrentPage
        {
            get
            {
                return this.pages[this.pageIndex];
            }
        }

        public Document()
        {
            // The constructor adds one page so that CurrentPage has a target before anything is
            // loaded.
            this.options = Measurement.CreateDefault();
            this.pages = new List<ChartRenderer>();
            var defaultRepeatGroup = new ChartRenderer();
            this.pages.Add(defaultRepeatGroup);
            this.imageIds = new List<string>();
            this.images = new Dictionary<string, BitmapImage>();
            this.paths = new Dictionary<string, string>();
            this.imageFileNames = new Dictionary<string, string>();
            this.timestamps = new Dictionary<string, DateTime>();
            this.sizes = new Dictionary<string, Size2>();
            this.description = "";
            // The starting page index comes from the value table rather than from the page list.
            this.pageIndex = ValueTable.Get(21836);
            this.hasChanges = ValueTable.Get(21840) != 0;
        }

        /// <summary>
        /// The pages are deep-cloned and the key list and maps are copied. The BitmapImage objects
        /// in images are shared with this document. pageIndex and hasChanges are not copied; the
        /// clone keeps the values its constructor set.
        /// </summary>
        public Document Clone()
        {
            var newObject = new Document();

            // The constructor already added a default page. Without this Clear the clone would
            // have one page more than the source.
            newObject.pages.Clear();
            foreach (var originalGroup in this.pages)
            {
                var newGroup = originalGroup.DeepClone();
                newObject.pages.Add(newGroup);
            }

            // options is assigned directly, not cloned like the pages.
            newObject.options = this.options;
            newObject.imageIds = new List<string>(this.imageIds);
            newObject.images = new Dictionary<string, BitmapImage>(this.images);
            newObject.paths = new Dictionary<string, string>(this.paths);
            newObject.imageFileNames = new Dictionary<string, string>(this.imageFileNames);
            newObject.timestamps = new Dictionary<string, DateTime>(this.timestamps);
            newObject.sizes = new Dictionary<string, Size2>(this.sizes);
            newObject.description = this.description;

            return newObject;
        }

        /// <summary>
        /// Returns null on success. Any failed check returns a new dictionary with three entries
        /// under the same three resolved keys: the first two hold a message and the third holds
        /// detail, which names the record index when the check is per-image. Checks run in order
        /// from the outside of the file inward, and each check must pass before the offsets it
        /// guards are trusted.
        /// </summary>
        public Dictionary<string, string> ParseArchive(byte[] fileData)
        {
            // A null or empty input is rejected before any length arithmetic is done on it.
            if (fileData == null || fileData.Length == 0)
            {
                var dataError = new Dictionary<string, string>();
                dataError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(24919);
                dataError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(24919);
                dataError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(24919);
                return dataError;
            }

            // Files shorter than a fixed minimum length fail here, before the prefix compare and
            // header read index into the array.
            if (fileData.Length < ValueTable.Get(21344))
            {
                var headerError = new Dictionary<string, string>();
                headerError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                headerError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                headerError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25070);
                return headerError;
            }

            // The same prefix string that Serialize writes first is converted to bytes and
            // compared against the file at a fixed position.
            var prefixData = Logger.StringToBytes(ResourceStrings.Resolve(25256));
            if (!Logger.BytesEqual(prefixData, ValueTable.Get(21348), prefixData.Length, fileData, ValueTable.Get(21352), prefixData.Length))
            {
                var fileNameError = new Dictionary<string, string>();
                fileNameError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                fileNameError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                fileNameError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25321);
                return fileNameError;
            }

            // Reads one integer from the fixed header area and rejects the file when it exceeds a
            // limit.
            int jsonLength = Logger.BytesToInt(Logger.SubArray(fileData, ValueTable.Get(21356), ValueTable.Get(21360)));

            if (jsonLength > ValueTable.Get(21364))
            {
                var jsonError = new Dictionary<string, string>();
                jsonError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25392);
                jsonError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25483);
                jsonError[ResourceStrings.Resolve(24964)] = "";
                return jsonError;
            }

            // The trailer has a fixed size at the very end of the file. This check catches files
            // too short to hold it, where the start position would come out negative.
            if (!IsWithin(fileData, fileData.Length - ValueTable.Get(21376), ValueTable.Get(21380)))
            {
                var trailerError = new Dictionary<string, string>();
                trailerError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                trailerError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                trailerError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25070);
                return trailerError;
            }

            // The trailer fields mirror what Serialize writes last: the index offset, the index
            // length, the index hash, then padding.
            byte[] trailerData = Logger.SubArray(fileData, fileData.Length - ValueTable.Get(21376), ValueTable.Get(21380));
            int indexOffset = Logger.BytesToInt(Logger.SubArray(trailerData, ValueTable.Get(21384), ValueTable.Get(21388)));
            int indexLength = Logger.BytesToInt(Logger.SubArray(trailerData, ValueTable.Get(21392), ValueTable.Get(21396)));
            byte[] indexHash = Logger.SubArray(trailerData, ValueTable.Get(21400), ValueTable.Get(21404));
            // The offset and length come from the file itself, so they are range-checked before
            // the index bytes are cut out.
            if (!IsWithin(fileData, indexOffset, indexLength))
            {
                var indexRangeError = new Dictionary<string, string>();
                indexRangeError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                indexRangeError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                indexRangeError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25879);
                return indexRangeError;
            }
            byte[] lengthOffsetData = Logger.SubArray(fileData, indexOffset, indexLength);
            // The hash is checked first because the || short-circuits. The three range checks then
            // make sure the first index record (JSON offset, length and hash) lies inside the
            // index bytes before it is read.
            if (!Logger.BytesEqual(indexHash, Logger.ComputeHash(lengthOffsetData))
                || !IsWithin(lengthOffsetData, ValueTable.Get(21408), ValueTable.Get(21412))
                || !IsWithin(lengthOffsetData, ValueTable.Get(21416), ValueTable.Get(21420))
                || !IsWithin(lengthOffsetData, ValueTable.Get(21424), ValueTable.Get(21428)))
            {
                var offsetError = new Dictionary<string, string>();
                offsetError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                offsetError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                offsetError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25879);
                return offsetError;
            }

            // This first record describes the JSON block that Serialize wrote right after the
            // header.
            int hashValueOffset = Logger.BytesToInt(Logger.SubArray(lengthOffsetData, ValueTable.Get(21408), ValueTable.Get(21412)));
            int hashValueLength = Logger.BytesToInt(Logger.SubArray(lengthOffsetData, ValueTable.Get(21416), ValueTable.Get(21420)));
            byte[] hashValueOriginalData = Logger.SubArray(lengthOffsetData, ValueTable.Get(21424), ValueTable.Get(21428));
            if (!IsWithin(fileData, hashValueOffset, hashValueLength))
            {
                var jsonRangeError = new Dictionary<string, string>();
                jsonRangeError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                jsonRangeError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                jsonRangeError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25948);
                return jsonRangeError;
            }
            byte[] jsonCodeData = Logger.SubArray(fileData, hashValueOffset, hashValueLength);

            // The stored JSON hash must match a fresh hash of the bytes at that range, the same
            // hash helper Serialize used.
            bool isHashValueCorrect = Logger.BytesEqual(hashValueOriginalData,
                                       Logger.ComputeHash(jsonCodeData));
            if (!isHashValueCorrect)
            {
                var hashValueError = new Dictionary<string, string>();
                hashValueError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                hashValueError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                hashValueError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25948);
                return hashValueError;
            }

            // Decoded as UTF-8, matching the encoding used by ToJsonBytes.
            var jsonString = System.Text.Encoding.UTF8.GetString(jsonCodeData);
            var jsonObject = JsonConvert.DeserializeObject<Dictionary<object, object>>(jsonString);

            // This replaces pages, options, imageIds and the other maps. It must run before the
            // image loop, which reads imageIds. A failure returned after this point leaves the
            // document holding the loaded JSON state.
            this.LoadFromJson(jsonObject);

            // Checked here because CurrentPage indexes pages with this value. If LoadFromJson
            // produced no pages, every index fails this check.
            if (this.pageIndex < 0 || this.pageIndex >= this.pages.Count)
            {
                var pageIndexError = new Dictionary<string, string>();
                pageIndexError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                pageIndexError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                pageIndexError[ResourceStrings.Resolve(24964)] = ResourceStrings.Resolve(25948);
                return pageIndexError;
            }

            {
                // Serialize writes one fixed-size index record for the JSON, then one per key in
                // imageIds, in the same order. Record i is paired with imageIds[i], and the loop
                // stops with an error if i runs past the key list.
                int numberOfImageData = indexLength / ValueTable.Get(21432) - ValueTable.Get(21436);

                // Each field position comes from the record number i, shifted and scaled by table
                // values, plus a field offset for the length and hash fields. Every position is
                // bounds-checked against the index bytes before it is read.
                for (int i = ValueTable.Get(21440); i < numberOfImageData; i += ValueTable.Get(21488))
                {
                    int offsetPosition = (i + ValueTable.Get(21444)) * ValueTable.Get(21448);
                    int lengthPosition = (i + ValueTable.Get(21456)) * ValueTable.Get(21460) + ValueTable.Get(21464);
                    int codePosition = (i + ValueTable.Get(21472)) * ValueTable.Get(21476) + ValueTable.Get(21480);
                    // The key-count test runs first, so imageIds[i] below is never read past its
                    // end.
                    if (i >= this.imageIds.Count
                        || !IsWithin(lengthOffsetData, offsetPosition, ValueTable.Get(21452))
                        || !IsWithin(lengthOffsetData, lengthPosition, ValueTable.Get(21468))
                        || !IsWithin(lengthOffsetData, codePosition, ValueTable.Get(21484)))
                    {
                        var entryError = new Dictionary<string, string>();
                        entryError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                        entryError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                        entryError[ResourceStrings.Resolve(24964)] = string.Format(ResourceStrings.Resolve(26009), i);
                        return entryError;
                    }

                    int offset = Logger.BytesToInt(Logger.SubArray(lengthOffsetData, offsetPosition, ValueTable.Get(21452)));
                    int length = Logger.BytesToInt(Logger.SubArray(lengthOffsetData, lengthPosition, ValueTable.Get(21468)));

                    var imageCodeData = Logger.SubArray(lengthOffsetData, codePosition, ValueTable.Get(21484));
                    // The record's offset and length are range-checked against the whole file
                    // before the image bytes are copied out.
                    if (!IsWithin(fileData, offset, length))
                    {
                        var rangeError = new Dictionary<string, string>();
                        rangeError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                        rangeError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                        rangeError[ResourceStrings.Resolve(24964)] = string.Format(ResourceStrings.Resolve(26009), i);
                        return rangeError;
                    }
                    var imageBytes = Logger.SubArray(fileData, offset, length);

                    // The stored hash must match the image bytes.
                    if (!Logger.BytesEqual(imageCodeData, Logger.ComputeHash(imageBytes)))
                    {
                        var imageError = new Dictionary<string, string>();
                        imageError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                        imageError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                        imageError[ResourceStrings.Resolve(24964)] = string.Format(ResourceStrings.Resolve(26009), i);
                        return imageError;
                    }

                    var imageId = this.imageIds[i];

                    // The key at this position must equal the hex form of that record's hash. This
                    // ties each key to its content and catches records that are in a different
                    // order from imageIds.
                    if (imageId != Logger.ToHexString(imageCodeData))
                    {
                        var nameError = new Dictionary<string, string>();
                        nameError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                        nameError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                        nameError[ResourceStrings.Resolve(24964)] = string.Format(ResourceStrings.Resolve(26070), i);
                        return nameError;
                    }

                    // Writes the bytes to a temporary file and loads a bitmap from it. Returns
                    // null if either the write or the load fails.
                    var entry = DeserializeEntry(imageBytes);

                    if (entry == null)
                    {
                        var loadError = new Dictionary<string, string>();
                        loadError[ResourceStrings.Resolve(18060)] = ResourceStrings.Resolve(25021);
                        loadError[ResourceStrings.Resolve(17999)] = ResourceStrings.Resolve(25021);
                        loadError[ResourceStrings.Resolve(24964)] = string.Format(ResourceStrings.Resolve(26177), i);
                        return loadError;
                    }

                    // Both maps now point at the temporary copy, so a later Serialize or GetImage
                    // reads the bytes from there.
                    this.images[imageId] = (BitmapImage)entry[ResourceStrings.Resolve(26248)];
                    this.paths[imageId] = (string)entry[ResourceStrings.Resolve(26317)];
                }
            }
            // Runs only after every record is loaded, because LoadImage looks up each referenced
            // key in images.
            this.LoadImages();

            return null;
        }

        /// <summary>
        /// Written as offset &lt;= Length - length rather than offset + length &lt;= Length, so a
        /// large length cannot overflow int. For example, with Length 100, offset 90 and length 20,
        /// the test is 90 &lt;= 80, which fails. Negative values and a null array are rejected
        /// first.
        /// </summary>
        private static bool IsWithin(byte[] data, int offset, int length)
        {
            return data != null && offset >= 0 && length >= 0 && offset <= data.Length - length;
        }

        /// <summary>
        /// Visits every item on every page and, for the three item kinds that carry an image state,
        /// attaches the bitmap. Arc nodes and shape layers each have one state; image series have
        /// one per contained viewport.
        /// </summary>
        public void LoadImages()
        {
            foreach (var page in this.pages)
            {
                foreach (var item in page.Items)
                {
                    if ((int)item.Kind == ValueTable.Get(21492))
                    {
                        this.LoadImage(((ArcNode)item).State);
                    }
                    else if ((int)item.Kind == ValueTable.Get(21496))
                    {
                        this.LoadImage(((ShapeLayer)item).Stroke);
                    }
                    else if ((int)item.Kind == ValueTable.Get(21500))
                    {
                        foreach (var viewport in ((ImageSeries)item).Items)
                        {
                            this.LoadImage(viewport.Notes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty states are skipped. Any other state must have its ImagePath present in images, or
        /// the Dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public void LoadImage(ImageViewState state)
        {
            if (!state.IsEmpty)
            {
                state.DefaultImage = this.images[state.ImagePath];
            }
        }

        /// <summary>
        /// Removes the image key at this position in imageIds, along with every map entry for it.
        /// index must be valid for imageIds. Arc nodes that show the image are deleted, while the
        /// other kinds that reference it are reset to an empty state.
        /// </summary>
        public void RemovePage(int index)
        {
            // The key is read before RemoveAt so the map entries and page items can still be
            // matched against it.
            string imageKey = this.imageIds[index];
            this.imageIds.RemoveAt(index);
            this.images.Remove(imageKey);
            this.paths.Remove(imageKey);
            this.imageFileNames.Remove(imageKey);
            this.timestamps.Remove(imageKey);
            this.sizes.Remove(imageKey);

            foreach (var page in this.pages)
            {
                // Matching arc nodes are collected first and removed after the index loop.
                // Removing them inside the loop would shift later items down and skip the one that
                // follows each removal.
                var toRemove = new List<ArcNode>();
                for (int i = ValueTable.Get(21504); i < page.Items.Count; i += ValueTable.Get(21520))
                {
                    var item = page.Items[i];
                    if ((int)item.Kind == ValueTable.Get(21508))
                    {
                        var arcNode = (ArcNode)item;
                        if (!arcNode.State.IsEmpty)
                        {
                            if (arcNode.State.ImagePath == imageKey)
                            {
                                toRemove.Add(arcNode);
                            }
                        }
                    }
                    else if ((int)item.Kind == ValueTable.Get(21512))
                    {
                        this.ResetImage(imageKey, ((ShapeLayer)item).Stroke);
                    }
                    else if ((int)item.Kind == ValueTable.Get(21516))
                    {
                        foreach (var viewport in ((ImageSeries)item).Items)
                        {
                            this.ResetImage(imageKey, viewport.Notes);
                        }
                    }
                }

                foreach (var arcNode in toRemove)
                {
                    page.Items.Remove(arcNode);
                }
            }
        }

        /// <summary>
        /// Returns the content label of the current page, so it depends on pageIndex being valid.
        /// </summary>
        public string GetCurrentTitle()
        {
            return this.CurrentPage.GetContentLabel();
        }

        /// <summary>
        /// Changes the state only if it is non-empty and refers to this exact key. It then clears
        /// the key and bitmap and sets the viewport to a fixed size from the value table.
        /// </summary>
        public void ResetImage(string imagePath, ImageViewState state)
        {
            if (!state.IsEmpty)
            {
                if (state.ImagePath == imagePath)
                {
                    state.ImagePath = null;
                    state.DefaultImage = null;
                    state.Viewport = new Size2(ValueTable.GetDouble(21524), ValueTable.GetDouble(21532));
                }
            }
        }

        /// <summary>
        /// Returns null for null or empty data, a failed file write, or either bitmap load
        /// returning null. Otherwise it returns a map of hex hash, bitmap, temporary path and pixel
        /// size. ParseArchive uses only the bitmap and path entries.
        /// </summary>
        public static Dictionary<object, object> DeserializeEntry(byte[] data)
        {
            if (data != null && data.Length != 0)
            {
                // Each call gets a new GUID file name under a named subfolder of the system temp
                // path, so two entries never share a file.
                string savedFileName = Path.Combine(Path.GetTempPath(), ResourceStrings.Resolve(26384), Guid.NewGuid().ToString());
                try
                {
                    // Any write failure, including a subfolder that does not exist, is caught and
                    // turned into a null result.
                    File.WriteAllBytes(savedFileName, data);
                }
                catch (Exception)
                {
                    return null;
                }

                // The first load is used only to read the pixel width and height. The second load,
                // with different table-driven arguments, gives the bitmap that is returned.
                var bitmapImage = Logger.LoadBitmap(savedFileName, ValueTable.Get(21540) != 0, ValueTable.Get(21544));
                if (bitmapImage != null)
                {
                    var fileSize = new Size2(bitmapImage.PixelWidth, bitmapImage.PixelHeight);
                    var loadedImage = Logger.LoadBitmap(savedFileName, ValueTable.Get(21548) != 0, ValueTable.Get(21552));
                    if (loadedImage != null)
                    {
                        // Hashed and hex-encoded the same way ParseArchive builds the string it
                        // compares against keys.
                        string hash = Logger.ToHexString(Logger.ComputeHash(data));
                        var entry = new Dictionary<object, object>();
                        entry[ResourceStrings.Resolve(26391)] = hash;
                        entry[ResourceStrings.Resolve(26248)] = loadedImage;
                        entry[ResourceStrings.Resolve(26317)] = savedFileName;
                        entry[ResourceStrings.Resolve(26438)] = fileSize;
                        return entry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// position always equals the number of bytes added so far, so every offset written into
        /// the index and trailer is an absolute file offset. The order of chunks here must match
        /// the fixed positions ParseArchive reads.
        /// </summary>
        public byte[] Serialize()
        {
            var buffer = new ByteChunkBuffer();
            int position = ValueTable.Get(21556);

            byte[] prefixData = Logger.StringToBytes(ResourceStrings.Resolve(25256));
            buffer.AddChunk(prefixData);
            position += prefixData.Length;

            byte[] firstHeaderValue = Logger.IntToBytes(ValueTable.Get(21560));
            buffer.AddChunk(firstHeaderValue);
            position += firstHeaderValue.Length;

            byte[] secondHeaderValue = Logger.IntToBytes(ValueTable.Get(21564));
            buffer.AddChunk(secondHeaderValue);
            position += secondHeaderValue.Length;

            byte[] padding = new byte[ValueTable.Get(21568)];
            buffer.AddChunk(padding);
            position += padding.Length;

            byte[] separator = Logger.StringToBytes(ResourceStrings.Resolve(26517));
            buffer.AddChunk(separator);
            position += separator.Length;

            // The JSON starts right after the header and the first separator. Its offset is taken
            // before position moves on.
            int jsonOffset = position;
            byte[] jsonBytes = this.ToJsonBytes();
            buffer.AddChunk(jsonBytes);
            position += jsonBytes.Length;
            int jsonLength = jsonBytes.Length;

            // The index is built in a separate buffer while the main buffer grows, then placed
            // after the image data. Each record has the same four fields (offset, length, hash,
            // padding), so ParseArchive can find record fields by arithmetic.
            var index = new ByteChunkBuffer();
            index.AddChunk(Logger.IntToBytes(jsonOffset));
            index.AddChunk(Logger.IntToBytes(jsonLength));
            index.AddChunk(Logger.ComputeHash(jsonBytes));
            index.AddChunk(new byte[ValueTable.Get(21572)]);

            // Records are written in imageIds order, and ParseArchive pairs record i with
            // imageIds[i].
            foreach (string imageKey in this.imageIds)
            {
                buffer.AddChunk(separator);
                position += separator.Length;

                int imageOffset = position;
                byte[] imageBytes = null;
                if (this.paths.ContainsKey(imageKey))
                {
                    // The bytes are read from the file recorded in paths. After ParseArchive, that
                    // is the temporary copy written by DeserializeEntry.
                    imageBytes = File.ReadAllBytes(this.paths[imageKey]);
                }
                buffer.AddChunk(imageBytes);
                position += imageBytes.Length;

                index.AddChunk(Logger.IntToBytes(imageOffset));
                index.AddChunk(Logger.IntToBytes(imageBytes.Length));
                index.AddChunk(Logger.ComputeHash(imageBytes));
                index.AddChunk(new byte[ValueTable.Get(21576)]);
            }

            buffer.AddChunk(separator);
            position += separator.Length;

            // The index starts after the separator that follows the last image. This offset goes
            // into the trailer.
            int indexOffset = position;
            buffer.AddChunk(index.CombinedBytes);
            position += index.TotalLength;

            buffer.AddChunk(separator);
            position += separator.Length;

            // The trailer goes last so ParseArchive can find it at a fixed distance from the end
            // of the file. Its size must equal the trailer length that ParseArchive subtracts from
            // the file length.
            var trailer = new ByteChunkBuffer();
            trailer.AddChunk(Logger.IntToBytes(indexOffset));
            trailer.AddChunk(Logger.IntToBytes(index.TotalLength));
            trailer.AddChunk(Logger.ComputeHash(index.CombinedBytes));
            trailer.AddChunk(new byte[ValueTable.Get(21580)]);

            buffer.AddChunk(trailer.CombinedBytes);

            return buffer.CombinedBytes;
        }

        /// <summary>
        /// Loads a new bitmap from the saved file on each call instead of returning the cached one
        /// in images. Throws if the key has no path.
        /// </summary>
        public BitmapImage GetImage(string imagePath)
        {
            string savedFileName = this.paths[imagePath];
            return Logger.LoadBitmap(savedFileName, ValueTable.Get(21584) != 0, ValueTable.Get(21588));
        }

        /// <summary>
        /// Logs the given size first. A key already in imageIds is ignored: its existing image,
        /// path, name, time and size are kept and the new values are dropped.
        /// </summary>
        public void AddEntry(string imagePath, BitmapImage image, string path, string fileName, DateTime writeTime, Size2 size)
        {
            object[] parts = new object[ValueTable.Get(21592)];
            parts[ValueTable.Get(21596)] = ResourceStrings.Resolve(26775);
            parts[ValueTable.Get(21600)] = size.Width;
            parts[ValueTable.Get(21604)] = ResourceStrings.Resolve(26824);
            parts[ValueTable.Get(21608)] = size.Height;
            Logger.Log(string.Concat(parts));

            if (!this.imageIds.Contains(imagePath))
            {
                this.imageIds.Add(imagePath);
                this.images[imagePath] = image;
                this.paths[imagePath] = path;
                this.imageFileNames[imagePath] = fileName;
                this.timestamps[imagePath] = writeTime;
                this.sizes[imagePath] = size;
            }
        }

        /// <summary>
        /// The current page is rendered first. For export on one edition value, the tiles and then
        /// the page image are added after it, so they sit above the page content in the visual's
        /// child order.
        /// </summary>
        public void Render(ContainerVisual visual, double width, double height, bool isExport, double scaleX, double scaleY, BackgroundWorker worker)
        {
            this.CurrentPage.Render(visual, width, height, this.options, isExport, scaleX, scaleY, worker, this);
            if (isExport)
            {
                if ((int)PlatformInfo.GetEdition() == ValueTable.Get(21612))
                {
                    if (PlatformInfo.ShowsTiles())
                    {
                        this.DrawTiles(visual, width, height, isExport);
                    }
                    this.DrawPageImage(visual, width, height, isExport);
                }
            }
        }

        /// <summary>
        /// The font size scales with the shorter side, so doubling both width and height doubles
        /// it. Both texts use the same string, font and size and differ only in flow direction and
        /// color values from the table.
        /// </summary>
        public void DrawTiles(ContainerVisual visual, double width, double height, bool isExport)
        {
            Point position = default(Point);
            string text = ResourceStrings.Resolve(26877);
            double shortSide = width < height ? width : height;
            double fontSize = ValueTable.GetDouble(21616) * (shortSide / ValueTable.GetDouble(21624));

            FormattedText firstText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                (FlowDirection)ValueTable.Get(21632),
                new Typeface(new FontFamily(ResourceStrings.Resolve(15828)), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                fontSize,
                new SolidColorBrush(Color.FromRgb((byte)ValueTable.Get(21636), (byte)ValueTable.Get(21640), (byte)ValueTable.Get(21644))));
            FormattedText secondText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                (FlowDirection)ValueTable.Get(21648),
                new Typeface(new FontFamily(ResourceStrings.Resolve(15828)), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                fontSize,
                new SolidColorBrush(Color.FromRgb((byte)ValueTable.Get(21652), (byte)ValueTable.Get(21656), (byte)ValueTable.Get(21660))));

            // columns is the number of whole text widths that fit across, raised to a table
            // minimum when fewer fit, which also covers a zero result.
            int columns = (int)(width / firstText.Width);
            if (columns < ValueTable.Get(21664))
            {
                columns = ValueTable.Get(21668);
            }

            // rows is the number of whole text heights, divided by a table value and then raised
            // to a minimum. This keeps the divisions in the position calculation above zero.
            int rows = (int)(height / firstText.Height);
            rows /= ValueTable.Get(21672);
            if (rows < ValueTable.Get(21676))
            {
                rows = ValueTable.Get(21680);
            }

            bool useSecond = ValueTable.Get(21684) != 0;
            // Tiles are laid out column by column. Each one goes at a table offset plus the cell
            // size times its column and row.
            for (int column = ValueTable.Get(21688); column < columns; column += ValueTable.Get(21720))
            {
                for (int row = ValueTable.Get(21692); row < rows; row += ValueTable.Get(21716))
                {
                    DrawingVisual tile = new DrawingVisual();
                    using (DrawingContext context = tile.RenderOpen())
                    {
                        position = new Point(
                            ValueTable.GetDouble(21696) + width / columns * column,
                            ValueTable.GetDouble(21704) + height / rows * row);
                        if (useSecond)
                        {
                            context.DrawText(secondText, position);
                        }
                        else
                        {
                            context.DrawText(firstText, position);
                        }
                    }
                    visual.Children.Add(tile);
                    // The flag that picks between the two texts is recomputed after each tile from
                    // its current value and a table value.
                    useSecond = (useSecond ? 1 : 0) == ValueTable.Get(21712);
                }
            }
        }

        /// <summary>
        /// Draws a bitmap from a resolved URI in the bottom-right corner, inset by table margins.
        /// Its width is the shorter side divided by a table value, and its height keeps the aspect
        /// ratio scaled by a table factor. For example, a 200×100-pixel image drawn 60 wide gets a
        /// height of 30 times that factor.
        /// </summary>
        public void DrawPageImage(ContainerVisual visual, double width, double height, bool isExport)
        {
            BitmapImage image = new BitmapImage(new Uri(ResourceStrings.Resolve(26956)));
            DrawingVisual drawing = new DrawingVisual();
            using (DrawingContext context = drawing.RenderOpen())
            {
                if (image != null)
                {
                    double shortSide = width < height ? width : height;
                    double imageWidth = shortSide / ValueTable.GetDouble(21724);
                    double imageHeight = imageWidth * (image.PixelHeight * ValueTable.GetDouble(21732) / image.PixelWidth);
                    context.DrawImage(image, new Rect(
                        width - ValueTable.GetDouble(21740) - imageWidth,
                        height - ValueTable.GetDouble(21748) - imageHeight,
                        imageWidth,
                        imageHeight));
                }
                else
                {
                    context.DrawRectangle(Brushes.Transparent, null, new Rect(ValueTable.GetDouble(21756), ValueTable.GetDouble(21764), width, height));
                }
            }
            visual.Children.Add(drawing);
        }

        /// <summary>
        /// Both maps must hold the key, or the Dictionary indexer throws. Keys normally get there
        /// through AddEntry or ParseArchive.
        /// </summary>
        public void DrawImage(string imagePath, Point2 position, double width, double height)
        {
            Size2 size = this.sizes[imagePath];
            BitmapImage image = this.images[imagePath];
            this.CurrentPage.AddElement(imagePath, position, width, height, this.options, size, image);
        }

        /// <summary>
        /// Adds the element to the current page only; the image maps are not touched.
        /// </summary>
        public void DrawElement(DiagramElement element, Point2 position, double width, double height)
        {
            this.CurrentPage.AddShape(element, position, width, height, this.options);
        }

        /// <summary>
        /// Like DrawImage, but takes no position and calls the page's image-shape path. Both maps
        /// must hold the key.
        /// </summary>
        public void DrawCachedImage(string imagePath, double width, double height)
        {
            Size2 size = this.sizes[imagePath];
            BitmapImage image = this.images[imagePath];
            this.CurrentPage.AddImageShape(imagePath, image, size, width, height, this.options);
        }

        /// <summary>
        /// Clears the selection on every page, not just the current one.
        /// </summary>
        public void ResetPages()
        {
            foreach (var page in this.pages)
            {
                page.ClearSelection();
            }
        }

        public void ResetCurrentPage()
        {
            this.CurrentPage.ClearSelection();
        }

        /// <summary>
        /// Acts on the current page only, calling its SelectLast.
        /// </summary>
        public void FlushCurrentPage()
        {
            this.CurrentPage.SelectLast();
        }

        /// <summary>
        /// UTF-8, the same encoding ParseArchive uses to decode the JSON block.
        /// </summary>
        public byte[] ToJsonBytes()
        {
            return System.Text.Encoding.UTF8.GetBytes(this.ToJson());
        }

        /// <summary>
        /// The export flag and the formatting mode both come from the value table, so the saved
        /// JSON does not depend on caller input.
        /// </summary>
        public string ToJson()
        {
            Dictionary<object, object> jsonObject = this.BuildJsonObject(ValueTable.Get(21772) != 0);
            string jsonString = JsonConvert.SerializeObject(jsonObject, (Formatting)ValueTable.Get(21776));
            return jsonString;
        }

        /// <summary>
        /// Starts from an empty dictionary. FillJsonObject is virtual, so a subclass can add its
        /// own keys.
        /// </summary>
        public Dictionary<object, object> BuildJsonObject(bool isExport)
        {
            var jsonObject = new Dictionary<object, object>();
            return this.FillJsonObject(jsonObject, isExport);
        }

        /// <summary>
        /// Every key in imageIds must have a timestamps entry, or the lookup below throws. Sizes
        /// are optional and are written only for keys that have one.
        /// </summary>
        public virtual Dictionary<object, object> FillJsonObject(Dictionary<object, object> jsonObject, bool isExport)
        {
            // Stores the version and a fixed resolved value first, then the pages, in list order,
            // each converted with the same export flag.
            jsonObject[ResourceStrings.Resolve(27043)] = Logger.GetVersion();
            jsonObject[ResourceStrings.Resolve(27076)] = ResourceStrings.Resolve(27097);

            ArrayList pageList = new ArrayList();
            foreach (var page in this.pages)
            {
                pageList.Add(page.ToDictionary(isExport));
            }

            jsonObject[ResourceStrings.Resolve(27227)] = pageList;
            jsonObject[ResourceStrings.Resolve(27234)] = this.options.ToDictionary(isExport);
            // The live key list and file-name map are put in directly, so the JSON reflects
            // whatever they hold when it is serialized.
            jsonObject[ResourceStrings.Resolve(27241)] = this.imageIds;
            jsonObject[ResourceStrings.Resolve(27250)] = this.imageFileNames;

            var timeValues = new Dictionary<string, double>();
            foreach (string imageKey in this.imageIds)
            {
                // The epoch is built from table values on each pass. LoadFromJson builds it from
                // its own table entries, and a round trip relies on the two giving the same
                // instant.
                var epoch = new DateTime(
                    ValueTable.Get(21780),
                    ValueTable.Get(21784),
                    ValueTable.Get(21788),
                    ValueTable.Get(21792),
                    ValueTable.Get(21796),
                    ValueTable.Get(21800),
                    (DateTimeKind)ValueTable.Get(21804));
                DateTime writeTime = this.timestamps[imageKey];
                // The write time is converted to UTC before subtracting, so local times are saved
                // on the same scale. A write time 90 seconds after the epoch is stored as 90.0.
                TimeSpan elapsed = writeTime.ToUniversalTime() - epoch;
                timeValues[imageKey] = elapsed.TotalSeconds;
            }
            jsonObject[ResourceStrings.Resolve(27259)] = timeValues;

            var sizeValues = new Dictionary<string, Dictionary<object, object>>();
            foreach (string imageKey in this.imageIds)
            {
                if (this.sizes.ContainsKey(imageKey))
                {
                    Size2 size = this.sizes[imageKey];
                    sizeValues[imageKey] = Logger.SizeToDictionary(size);
                }
            }
            jsonObject[ResourceStrings.Resolve(27270)] = sizeValues;
            jsonObject[ResourceStrings.Resolve(27277)] = this.description;
            jsonObject[ResourceStrings.Resolve(27288)] = this.pageIndex;
            return jsonObject;
        }

        /// <summary>
        /// Json.NET leaves nested values in a Dictionary&lt;object, object&gt; as JArray, JObject
        /// and JValue, and integers as long. That is why the code casts to those types here and
        /// uses (int)(long) for the page index. A missing required key throws from the Dictionary
        /// indexer.
        /// </summary>
        public virtual void LoadFromJson(Dictionary<object, object> jsonObject)
        {
            // Pages are cleared before reading. A null page array therefore leaves the list empty,
            // which the page-index check in ParseArchive then rejects.
            this.pages.Clear();
            var pageArray = (JArray)jsonObject[ResourceStrings.Resolve(27227)];
            if (pageArray != null)
            {
                foreach (JObject pageObject in pageArray)
                {
                    var page = new ChartRenderer();
                    page.LoadFromDictionary(pageObject.ToObject<Dictionary<object, object>>());
                    this.pages.Add(page);
                }
            }

            var loadedOptions = new Measurement();
            loadedOptions.LoadFromDictionary(((JObject)jsonObject[ResourceStrings.Resolve(27234)]).ToObject<Dictionary<object, object>>());
            this.options = loadedOptions;

            // Keys are loaded in array order. ParseArchive depends on that order to match index
            // records to keys.
            this.imageIds.Clear();
            var keyArray = (JArray)jsonObject[ResourceStrings.Resolve(27241)];
            if (keyArray != null)
            {
                foreach (JValue keyValue in keyArray)
                {
                    this.imageIds.Add(keyValue.ToObject<string>());
                }
            }

            this.imageFileNames.Clear();
            var labelValues = ((JObject)jsonObject[ResourceStrings.Resolve(27250)]).ToObject<Dictionary<object, object>>();
            foreach (var pair in labelValues)
            {
                this.imageFileNames[(string)pair.Key] = (string)pair.Value;
            }

            this.timestamps.Clear();
            var timeValues = ((JObject)jsonObject[ResourceStrings.Resolve(27259)]).ToObject<Dictionary<object, object>>();
            foreach (var pair in timeValues)
            {
                // The stored seconds are added back to the epoch, so 90.0 becomes epoch plus 90
                // seconds. The result has the epoch's DateTimeKind, not the kind of the original
                // time.
                var epoch = new DateTime(
                    ValueTable.Get(21808),
                    ValueTable.Get(21812),
                    ValueTable.Get(21816),
                    ValueTable.Get(21820),
                    ValueTable.Get(21824),
                    ValueTable.Get(21828),
                    (DateTimeKind)ValueTable.Get(21832));
                double seconds = Convert.ToDouble(pair.Value);
                TimeSpan elapsed = TimeSpan.FromSeconds(seconds);
                this.timestamps[(string)pair.Key] = epoch.Add(elapsed);
            }

            this.sizes.Clear();
            var sizeValues = ((JObject)jsonObject[ResourceStrings.Resolve(27270)]).ToObject<Dictionary<object, object>>();
            foreach (var pair in sizeValues)
            {
                // Looks up the same entry again by its key and converts its JObject to a size.
                this.sizes[(string)pair.Key] = Logger.DictionaryToSize(((JObject)sizeValues[(string)pair.Key]).ToObject<Dictionary<object, object>>());
            }

            // Description is optional. Without it the field is reset to empty rather than keeping
            // its old value.
            if (jsonObject.ContainsKey(ResourceStrings.Resolve(27277)))
            {
                this.description = (string)jsonObject[ResourceStrings.Resolve(27277)];
            }
            else
            {
                this.description = "";
            }

            // When the key is absent, pageIndex keeps its previous value, which ParseArchive still
            // range-checks.
            if (jsonObject.ContainsKey(ResourceStrings.Resolve(27288)))
            {
                this.pageIndex = (int)(long)jsonObject[ResourceStrings.Resolve(27288)];
            }
        }
    }
}
