namespace Layout {
    /// <summary>
    /// 图纸模型。
    /// </summary>
    public partial class ChartRenderer {
        /// <summary>
        /// 将包含图纸字典数据的字典写入到图纸模型。
        /// </summary>
        /// <param name="data">包含图纸字典数据的字典。</param>
        public virtual void LoadFromDictionary(System.Collections.Generic.Dictionary<object, object>
            data) {
            Items.Clear();
            var graphics =
                (Newtonsoft.Json.Linq.JArray)DictionaryValues.Get(
                    data, "graphics");
            if (graphics != null) {
                foreach (var graphicToken in graphics) {
                    var graphic = (Newtonsoft.Json.Linq.JObject)graphicToken;
                    var graphicData =
                        graphic.ToObject<System.Collections.Generic.Dictionary<object, object>>();
                    var graphicType =
                        (Layout.Alignment)(int)(long)DictionaryValues.Get(
                            graphicData, "type");
                    var element = DiagramElement.Create(
                        graphicType);
                    element.ReadState(graphicData);
                    Items.Add(element);
                }
            }
            Mode = (CellState)(int)(long)DictionaryValues.Get(
                data, "canvasColor");
            if (data.ContainsKey("colorDictionary")) {
                BackgroundColor = Logger.ConvertToItemMap(
                    ((Newtonsoft.Json.Linq.JObject)DictionaryValues.Get(
                        data, "colorDictionary")).ToObject<System.Collections.Generic.Dictionary<
                        object, object>>());
            }
            BackgroundOpacity =
                SortOrder.ToDouble(
                    DictionaryValues.Get(data, "scale"));
            SelectedIds.Clear();
            var layers =
                (Newtonsoft.Json.Linq.JArray)DictionaryValues.Get(
                    data, "layers");
            if (layers != null) {
                foreach (var layerToken in layers) {
                    var layer = (Newtonsoft.Json.Linq.JValue)layerToken;
                    SelectedIds.Add(layer.ToObject<int>());
                }
            }
            ContentKind = (DragKind)(int)(long)DictionaryValues.Get(
                data, "format");
            Alignment = (Grade)(int)(long)
                DictionaryValues.Get(data, "tagCategory");
            if (data.ContainsKey("border")) {
                var borderData = ((Newtonsoft.Json.Linq.JObject)
                        DictionaryValues.Get(data,
                        "border"))
                    .ToObject<System.Collections.Generic.Dictionary<object, object>>();
                var borderType =
                    (Layout.Alignment)(int)(long)DictionaryValues.Get(
                        borderData, "type");
                var border =
                    DiagramElement.Create(borderType);
                border.ReadState(borderData);
                ActiveShape = border;
            }
            else {
                ActiveShape = null;
            }
            if (data.ContainsKey("ribbonClear")) {
                var ribbonClearData = ((Newtonsoft.Json.Linq.JObject)
                        DictionaryValues.Get(data,
                        "ribbonClear"))
                    .ToObject<System.Collections.Generic.Dictionary<object, object>>();
                var ribbonClearType =
                    (Layout.Alignment)(int)(long)DictionaryValues.Get(
                        ribbonClearData, "type");
                var ribbonClear =
                    DiagramElement.Create(ribbonClearType);
                ribbonClear.ReadState(ribbonClearData);
                ActiveNode = ribbonClear;
            }
            else {
                ActiveNode = null;
            }
            StoredRotation = (int)(long)DictionaryValues.Get(
                data, "ribbonGraphicsCount");
            StartPoint = Logger.ConvertToPoint(
                ((Newtonsoft.Json.Linq.JObject)DictionaryValues.Get(
                    data, "borderPrintRange")).ToObject<System.Collections.Generic.Dictionary<
                    object, object>>());
            PreviousPoint = Logger.ConvertToPoint(
                ((Newtonsoft.Json.Linq.JObject)DictionaryValues.Get(
                    data, "ribbonPrintRange")).ToObject<System.Collections.Generic.Dictionary<
                    object, object>>());
            CurrentPoint = Logger.ConvertToPoint(
                ((Newtonsoft.Json.Linq.JObject)DictionaryValues.Get(
                    data, "tagPrintRange")).ToObject<System.Collections.Generic.Dictionary<object,
                    object>>());
        }

        /// <summary>
        /// 添加图像到图纸。光标处已有可放置图像的图元时更新该图元，否则添加新图元。
        /// </summary>
        /// <param name="content">添加图像的内容。</param>
        /// <param name="position">光标位置。</param>
        /// <param name="width">宽度。</param>
        /// <param name="height">高度。</param>
        /// <param name="measurement">尺寸换算。</param>
        /// <param name="size">图像尺寸。</param>
        /// <param name="image">图像。</param>
        public void AddElement(string content, Point2
            position, double width, double height,
            Measurement measurement, Size2
                size, System.Windows.Media.Imaging.BitmapImage image) {
            ClearSelection();
            var hits = FindHits(position,
                width, height, measurement);
            bool addNew =
                (byte)Constants.Get(21060) != 0;
            if (hits.Count >
                Constants.Get(21064)) {
                var index = hits[Constants.Get(21068)];
                var element =
                    Items[index];
                ImageViewState viewState = null;
                var bounds = new Rectangle2(Constants.GetDouble(21072),
                    Constants.GetDouble(21080), Constants.GetDouble(21088), Constants.GetDouble(21096));
                if ((int)element.Kind ==
                    Constants.Get(21104) || (int)element.Kind ==
                    Constants.Get(21108)) {
                    if ((int)element.Kind ==
                        Constants.Get(21112)) {
                        var seriesBounds = ((ImageSeries)element)
                            .GetBounds(width, height,
                                measurement);
                        double minGap = ((ImageSeries)element)
                            .ComputeMinGap(seriesBounds, width,
                                height);
                        var hitIndex = ((ImageSeries)element)
                            .FindHitIndex(position, width,
                                height, measurement);
                        if (hitIndex < Constants.Get(21116)) {
                            hitIndex = Constants.Get(21120);
                        }

                        ((ImageSeries)element).HighlightIndex =
                            hitIndex;
                        var viewport =
                            ((ImageSeries)element).Items[hitIndex];
                        bounds = viewport.Inflate(
                            seriesBounds, minGap);
                        viewport.CurrentSelection = null;
                        viewState = viewport.Notes;
                    }
                    else if ((int)element.Kind ==
                             Constants.Get(21124)) {
                        var shapeBounds = ((ShapeLayer)element)
                            .GetBounds(width, height,
                                measurement);
                        bounds =
                            ((ShapeLayer)element).Style
                                .ComputeBounds(shapeBounds, width,
                                    measurement.ScaledLength);
                        viewState =
                            ((ShapeLayer)element).Stroke;
                    }

                    viewState.ImagePath = content;
                    viewState.DefaultImage = image;
                    viewState.Viewport = size;
                    viewState.FitToViewport(bounds);
                    SelectShapeById(index);
                }
                else {
                    addNew =
                        (byte)Constants.Get(21128) != 0;
                }
            }
            else {
                addNew =
                    (byte)Constants.Get(21132) != 0;
            }

            if (addNew) {
                var arcNode = new ArcNode();
                arcNode.State.ImagePath =
                    content;
                arcNode.State.DefaultImage =
                    image;
                arcNode.State.Viewport =
                    size;
                arcNode.State.OffsetX =
                    Constants.GetDouble(21136);
                arcNode.State.OffsetY =
                    Constants.GetDouble(21144);
                arcNode.State.Width =
                    Constants.GetDouble(21152);
                arcNode.State.Height =
                    Constants.GetDouble(21160);
                arcNode.WidthScaleFactor = Constants.GetDouble(21168);
                arcNode.HeightScaleFactor =
                    arcNode.WidthScaleFactor *
                    measurement.ScaledLength * size.Height /
                    (measurement.ScaledWidth * size.Width);
                arcNode.CenterX = position.X /
                                 width;
                arcNode.CenterY =
                    position.Y / height;
                arcNode.Opacity = Constants.GetDouble(21176);
                Items.Add(arcNode);
                SelectLast();
            }
        }
    }
}
