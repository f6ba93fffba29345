/*
 * Folds loose images of a DPI-aware collection into the default-size image they belong to, as DPI
 * variants. Arrange wraps the work in BeginUpdate/EndUpdate. DoArrange first moves images that
 * have no variants and an unsupported size to the end. It then takes each variant-less image with
 * a supported, non-default size and looks for a default-size image that matches its key pattern
 * and passes the vacancy check. On a match, the loose image is removed and re-added to that
 * image's own list, tagged with the DPI its size maps to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Diagnostics;
namespace DevExpress.Utils {
	public class DefaultImageListArranger {
		[DebuggerDisplay("ImageKeyOptions(BaseKey: {BaseKey}, Extension: {Extension})")]
		public class ImageKeyOptions {
			readonly string baseKey, extension;
			public ImageKeyOptions(string baseKey, string extension) {
				this.baseKey = baseKey;
				this.extension = extension;
			}
			public string BaseKey { get { return baseKey; } }
			public string Extension { get { return extension; } }
		}
		[DebuggerDisplay("ImagePattern")]
		class ImagePattern {
			readonly Lazy<string[]> patterns;
			public ImagePattern(Func<string[]> getPatterns) {
				this.patterns = new Lazy<string[]>(getPatterns);
			}
			public bool IsMatch(DefaultImage image) {
				return this.patterns.Value.Contains(image.ImageKey, StringComparer.OrdinalIgnoreCase);
			}
		}
		internal static class RegexHelper {
			/// <summary>
			/// BaseKey is lazy, so an optional suffix such as "-16x16", "_32x32" or "_144DPI" and
			/// an extension starting at a dot split off. For example, "save_32x32.png" gives
			/// BaseKey "save" and Extension ".png".
			/// </summary>
			static readonly Regex RegEx = new Regex(@"^(?<BaseKey>.+?)((?<Size>[-_]\d{2}x\d{2})|(?<DPI>[-_]\d{3}DPI))?(?<Extension>\..+)?$", RegexOptions.Compiled);
			public static ImageKeyOptions Parse(string imageKey) {
				var match = RegEx.Match(imageKey);
				// Fails, for example, on an empty key, and the key becomes the exception message.
				if(!match.Success)
					throw new Exception(imageKey);
				return new ImageKeyOptions(match.Groups["BaseKey"].Value, match.Groups["Extension"].Value);
			}
		}
		readonly DPIAwareImageCollection imageList;
		readonly DPIAwareImageCollectionHelper dpiAwareHelper;
		public DefaultImageListArranger(DPIAwareImageCollection imageList) {
			this.imageList = imageList;
			this.dpiAwareHelper = new DPIAwareImageCollectionHelper(imageList);
		}
		public virtual void Arrange() {
			var images = this.ImageList.Images;
			if(images.Count <= 1)
				return;
			images.BeginUpdate();
			try {
				DoArrange(images);
			} finally {
				images.EndUpdate();
			}
		}
		protected virtual void DoArrange(DefaultImageList imageList) {
			int count = imageList.Count;
			// The loop runs once per original item. Moving item i to the end shifts the next item
			// into slot i, so i-- followed by i++ keeps the index in place. For [A(moved), B], B
			// is checked next at index 0.
			for(int i = 0; count > 0; count--) {
				var image = imageList[i];
				if(this.DPIAwareHelper.IsEmptyImage(image) && !this.DPIAwareHelper.SupportsSize(image.Size))
					imageList.Move(i--, imageList.Count - 1);
				i++;
			}
			// These LINQ queries are lazy and re-read the list on each use, so later removals are
			// reflected.
			var supportedSizeImages = imageList.Where(x => DPIAwareHelper.SupportsSize(x.Size));
			var unresolvedImages = supportedSizeImages.Where(x => DPIAwareHelper.IsEmptyImage(x) && !DPIAwareHelper.IsDefaultSize(x.Size));
			if(!unresolvedImages.Any())
				return;
			var kernelImages = supportedSizeImages.Where(x => DPIAwareHelper.IsDefaultSize(x.Size));
#region local methods
			// Parsing is deferred through the Lazy inside ImagePattern until the first IsMatch
			// call.
			ImagePattern BuildImagePattern(DefaultImage image) {
				return new ImagePattern(() => {
					return BuildImagePatternCore(this.ImageList.ImageSize, ParseImageKey(image));
				});
			}
#endregion local methods
			// Each unresolved image is dequeued once, and images with no match stay where they
			// are.
			Queue<DefaultImage> imagesToResolve = new Queue<DefaultImage>(unresolvedImages);
			while(imagesToResolve.Count != 0) {
				var unresolvedImage = imagesToResolve.Dequeue();
				var imagePattern = BuildImagePattern(unresolvedImage);
				var kernelImage = kernelImages.Where(x => {
					return imagePattern.IsMatch(x) && DPIAwareHelper.HasSizeVacancy(x, x.Size);
				}).FirstOrDefault();
				if(kernelImage != null) {
					imageList.Remove(unresolvedImage);
					kernelImage.ImageList.Add(new DPIAwareImage(unresolvedImage.ImageLocator, DPIAwareHelper.GetDPIBySize(unresolvedImage.Size)));
				}
			}
		}
		protected virtual ImageKeyOptions ParseImageKey(DefaultImage image) {
			return RegexHelper.Parse(image.ImageKey);
		}
		protected virtual string[] BuildImagePatternCore(Size sz, ImageKeyOptions options) {
			// The size passed in is the collection's ImageSize. For base "save", extension ".png"
			// and 16x16, the patterns are "save.png", "save-16x16.png" and "save_16x16.png", which
			// are compared case-insensitively.
			return new string[] { 
				options.BaseKey + options.Extension, 
				options.BaseKey + "-" + sz.Width.ToString() + "x" + sz.Height.ToString() + options.Extension, 
				options.BaseKey + "_" + sz.Width.ToString() + "x" + sz.Height.ToString() + options.Extension 
			};
		}
		public DPIAwareImageCollectionHelper DPIAwareHelper { get { return this.dpiAwareHelper; } }
		public DPIAwareImageCollection ImageList { get { return this.imageList; } }
	}
}
