using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Layout{
/// <summary>
/// Holds which image is shown and the rectangle, given by offset and size, that it fills relative
/// to Viewport; every starting value comes from Constants.
/// </summary>
public class ImageViewState{public string ImagePath;public System.Windows.Media.Imaging.BitmapImage DefaultImage;public double OffsetX;public double OffsetY;public double Width;public double Height;public Size2 Viewport=new Size2(Constants.GetDouble(22940),Constants.GetDouble(22948));public ImageViewState(){
OffsetX=Constants.GetDouble(22956);
OffsetY=Constants.GetDouble(22964);
Width=Constants.GetDouble(22972);
Height=Constants.GetDouble(22980);
}public void CopyTo(ImageViewState target){
target.OffsetX=OffsetX;
target.OffsetY=OffsetY;
target.Width=Width;
target.Height=Height;
target.ImagePath=ImagePath;
target.DefaultImage=DefaultImage;
target.Viewport=Viewport;
}
/// <summary>
/// Depends only on ImagePath, so a state with a DefaultImage but no path still counts as empty.
/// </summary>
public bool IsEmpty{get{return ImagePath==null;}}public void FitToViewport(Rectangle2 bounds){
// Compares aspect ratios: bounds 100x200 (0.5) against viewport 400x200 (2) takes this branch,
// keeps the height fixed and scales Width to 200*0.5/400 = 0.25; otherwise the width is fixed and
// Height is scaled.
if(((bounds.Width)/(bounds.Height))<((Viewport.Width)/(Viewport.Height))){
OffsetY=Constants.GetDouble(22876);
Height=Constants.GetDouble(22884);
Width=(Viewport.Height)*(((bounds.Width)/(bounds.Height)))/(Viewport.Width);
OffsetX=(Constants.GetDouble(22892)-Width)*(Constants.GetDouble(22900));
}else{
OffsetX=Constants.GetDouble(22908);
Width=Constants.GetDouble(22916);
Height=(Viewport.Width)*(((bounds.Height)/(bounds.Width)))/(Viewport.Height);
OffsetY=(Constants.GetDouble(22924)-Height)*(Constants.GetDouble(22932));
}
}public System.Windows.Media.Imaging.BitmapImage GetImage(bool fromDocument,Document document){
// An empty state yields null; otherwise fromDocument chooses between the stored DefaultImage and a
// lookup of ImagePath in document.
if(IsEmpty){
return null;
}if(!(fromDocument)){
return DefaultImage;}return document.GetImage(ImagePath);}
public Dictionary<object,object> ToDictionary(bool fromDocument){
// Starts from a fresh dictionary and lets the virtual WriteState fill it, so subclasses add their
// own entries.
Dictionary<object,object> e=InstanceHolder1010.Create();
return (WriteState(e,(fromDocument)));
}public virtual Dictionary<object,object> WriteState(Dictionary<object,object> values,bool fromDocument){
// The path key is removed when ImagePath is null, so ReadState later restores null.
if(ImagePath!=null){
InstanceHolder031.Set(values,StringTable.Resolve(27466),ImagePath);
}else{bool removed=InstanceHolder102.Remove(values, StringTable.Resolve(27466));
}
InstanceHolder031.Set(values,StringTable.Resolve(27475),Logger.SizeToDictionary(Viewport));
InstanceHolder031.Set(values,StringTable.Resolve(27484),(object)OffsetX);
InstanceHolder031.Set(values,StringTable.Resolve(27493),(object)OffsetY);
InstanceHolder031.Set(values,StringTable.Resolve(27502),(object)Width);
InstanceHolder031.Set(values,StringTable.Resolve(27515),(object)Height);return values;}
/// <summary>
/// A missing path or viewport key sets that field to null; the viewport entry must be a JObject, as
/// JSON parsing yields.
/// </summary>
public virtual void ReadState(Dictionary<object,object> values){
if(DictionaryKeys.Contains(values,StringTable.Resolve(27466))){
ImagePath=(string)DictionaryValues.Get(values, StringTable.Resolve(27466));
}
else{ImagePath=null;
}if(DictionaryKeys.Contains(values,StringTable.Resolve(27475))){
Viewport=Logger.SizeFromDictionary(((JObject)DictionaryValues.Get(values,StringTable.Resolve(27475))).ToObject<Dictionary<object,object>>());
}
else{Viewport=null;
}
OffsetX=SortOrder.ToDouble(DictionaryValues.Get(values,StringTable.Resolve(27484)));
OffsetY=SortOrder.ToDouble(DictionaryValues.Get(values,StringTable.Resolve(27493)));
Width=SortOrder.ToDouble(DictionaryValues.Get(values,StringTable.Resolve(27502)));
Height=SortOrder.ToDouble(DictionaryValues.Get(values,StringTable.Resolve(27515)));
}
}
}
