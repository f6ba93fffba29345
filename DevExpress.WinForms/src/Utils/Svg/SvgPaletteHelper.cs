/*
 * Resolves and caches SVG color palettes per skin and visual state. The skin-level path looks up
 * the state's palette and merges it with the Normal palette. The element-level path merges the
 * element's own state and Normal palettes with the common skin's. Results are kept in one static
 * dictionary keyed by skin name, state, and optionally element name and product id. Every cache
 * access happens under the dictionary's SyncRoot lock. Those locks can nest on one thread, because
 * GetCommonSvgPalette and GetElementSvgPalette call back into GetSvgPalette while holding them.
 * ResetCache empties the dictionary so palettes are rebuilt after skin changes.
 */
using DevExpress.Skins;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils.Svg
{
    public static class SvgPaletteHelper
    {
        /// <summary>
        /// Matched case-insensitively inside a state's string form to mark a palette as disabled.
        /// It also serves as the lookup key for the disabled palette.
        /// </summary>
        static string DisabledState = "Disabled";

        /// <summary>
        /// Shared by every caller and guarded by its ICollection.SyncRoot.
        /// </summary>
        static Dictionary<PaletteCacheKey, SvgPalette> PaletteCache = new Dictionary<PaletteCacheKey, SvgPalette>();

        public static ISvgPaletteProvider GetSvgPalette(ISkinProvider provider, ObjectState state)
        {
            // The cast to object selects the object overload below instead of recursing into this
            // one.
            return GetSvgPalette(provider, (object)TrimState(state));
        }

        /// <summary>
        /// Collapses combined flags to one state in priority order Pressed, Hot, Selected,
        /// Disabled. For example, Hot|Pressed becomes Pressed. Other values pass through unchanged.
        /// </summary>
        private static ObjectState TrimState(ObjectState state)
        {
            if ((state & ObjectState.Pressed) != 0)
                return ObjectState.Pressed;
            if ((state & ObjectState.Hot) != 0)
                return ObjectState.Hot;
            if ((state & ObjectState.Selected) != 0)
                return ObjectState.Selected;
            if ((state & ObjectState.Disabled) != 0)
                return ObjectState.Disabled;
            return state;
        }

        /// <summary>
        /// Rebuilds a skin-level palette from a cached key, using the key itself as the skin
        /// provider.
        /// </summary>
        private static ISvgPaletteProvider GetSvgPalette(PaletteCacheKey fullKey)
        {
            return GetSvgPalette(fullKey, fullKey.State);
        }


        /// <summary>
        /// Cache key that also acts as an ISkinProvider, so it can be passed back into
        /// GetSvgPalette.
        /// </summary>
        private sealed class PaletteCacheKey : ISkinProvider
        {
            readonly int hashCode;

            public PaletteCacheKey(string skinName, object state) : this(skinName, state, string.Empty, string.Empty)
            {
            }


            public PaletteCacheKey(string skinName, object state, string skinElementName, string productId)
            {
                var combined = skinName + skinElementName + productId;
                // Multiplication binds before XOR, so the hash is (combined hash * 17) ^ state
                // hash. The element name and product id take part only through the concatenated
                // string.
                this.hashCode = combined.GetHashCode() * 17 ^ state.GetHashCode();
                SkinName = skinName;
                State = state;
            }

            #region Implementation of ISkinProvider

            public string SkinName { get; set; }
            public object State { get; set; }

            #endregion

            public override int GetHashCode()
            {
                return hashCode;
            }

            public override bool Equals(object obj)
            {
                var key = obj as PaletteCacheKey;
                if (key == null)
                    return false;
                return EqualsCore(this, key);
            }

            /// <summary>
            /// Equality is decided solely by comparing the precomputed hash codes.
            /// </summary>
            static bool EqualsCore(PaletteCacheKey svgPaletteKey1, PaletteCacheKey svgPaletteKey2)
            {
                if (svgPaletteKey1 == null || svgPaletteKey2 == null)
                    return svgPaletteKey1 == null && svgPaletteKey2 == null;
                return svgPaletteKey1.GetHashCode() == svgPaletteKey2.GetHashCode();
            }
        }


        /// <summary>
        /// Builds the skin-level palette for a state, or returns the cached one.
        /// </summary>
        public static ISvgPaletteProvider GetSvgPalette(ISkinProvider provider, object state)
        {
            if (provider == null)
                return null;

            lock (((System.Collections.ICollection)PaletteCache).SyncRoot)
            {
                var key = new PaletteCacheKey(provider.SkinName, state);
                SvgPalette result;
                // On a miss, the state's string form decides DisabledPalette. Any state whose name
                // contains "Disabled" looks up the "Disabled" palette rather than the state
                // itself.
                if (!PaletteCache.TryGetValue(key, out result))
                {
                    result = new SvgPalette();
                    result.DisabledPalette = state.ToString().IndexOf(DisabledState, StringComparison.OrdinalIgnoreCase) >= 0;

                    Skin skin = CommonSkins.GetSkin(provider);
                    SvgPaletteDictionary dictionary = skin.SvgPalettes;
                    // A skin without SVG palettes yields an empty palette that is not cached, so
                    // the lookup repeats on the next call.
                    if (dictionary == null || dictionary.Count == 0)
                        return result;

                    SvgPalette targetPalette = dictionary.FindPalette(result.DisabledPalette ? DisabledState : state);
                    SvgPalette normalPalette = dictionary[ObjectState.Normal];
                    // The state palette, when found, is merged with Normal. Otherwise Normal alone
                    // is merged into the fresh result.
                    result = result.Merge(targetPalette != null ? targetPalette.Merge(normalPalette) : normalPalette);
                    if (result != null)
                    {
                        if (normalPalette != null)
                            result.GetCommonSkin = normalPalette.GetCommonSkin;

                        // Only non-null results are cached. Later calls with an equal key return
                        // this same instance.
                        PaletteCache.Add(key, result);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Adapts a palette to the colorization mode. None returns null, or the shared empty
        /// disabled palette when the palette is disabled. CommonPalette swaps a Full element
        /// palette for its skin-level counterpart. Every other case returns the palette unchanged.
        /// </summary>
        public static ISvgPaletteProvider EnsureColorizationMode(ISvgPaletteProvider palette, SvgImageColorizationMode svgImageColorizationMode)
        {
            var palleteCore = palette as SvgPalette;
            if (svgImageColorizationMode == SvgImageColorizationMode.None)
            {
                if (palleteCore != null && palleteCore.DisabledPalette)
                    return SvgPalette.EmptyDisabledSvgPalette;

                return null;
            }
            if (svgImageColorizationMode == SvgImageColorizationMode.CommonPalette)
            {
                if (palleteCore == null)
                    return palette;

                if (palleteCore.Full)
                    return GetCommonSvgPalette(palleteCore);
            }
            return palette;
        }

        /// <summary>
        /// Checks the element's own palette for the state first, then the common skin's palette.
        /// </summary>
        public static bool HasSvgPalette(ISkinProvider provider, string stateName, SkinProductId id, string skinElementName)
        {
            if (provider == null)
                return false;

            Skin commonSkin = SkinManager.Default.GetSkin(SkinProductId.Common, provider);
            Skin skin = SkinManager.Default.GetSkin(id, provider);
            var skinElement = skin != null ? skin[skinElementName] : null;
            if(skinElement != null && skinElement.SvgPalettes[stateName] != null)
                return true;

            return commonSkin.SvgPalettes[stateName] != null;
        }

        /// <summary>
        /// Image options that expose skin element data switch to the element-level lookup with the
        /// trimmed state's name. All others use the skin-level lookup.
        /// </summary>
        public static ISvgPaletteProvider GetElementSvgPalette(ISkinProvider provider, ObjectState state, ImageOptions imageOptions)
        {
            var provider2 = imageOptions as ISkinElementDataProvider;
            if (provider2 != null)
                return GetElementSvgPalette(provider, TrimState(state).ToString(), provider2.ProductId, provider2.ElementName);
            return GetSvgPalette(provider, state);
        }

        /// <summary>
        /// Builds the element-level palette, or returns the cached one.
        /// </summary>
        public static ISvgPaletteProvider GetElementSvgPalette(ISkinProvider provider, string stateName, SkinProductId id, string skinElementName)
        {
            if (provider == null)
                return null;

            lock (((System.Collections.ICollection)PaletteCache).SyncRoot)
            {
                // The key adds the element name and product id, so it is kept apart from the
                // skin-level entries.
                var key = new PaletteCacheKey(provider.SkinName, stateName, skinElementName, id.ToString());
                SvgPalette result;

                if (PaletteCache.TryGetValue(key, out result))
                    return result;

                result = new SvgPalette();
                result.DisabledPalette = stateName.ToString().IndexOf(DisabledState, StringComparison.OrdinalIgnoreCase) >= 0;

                Skin commonSkin = SkinManager.Default.GetSkin(SkinProductId.Common, provider);
                Skin skin = SkinManager.Default.GetSkin(id, provider);
                var skinElement = skin != null ? skin[skinElementName] : null;
                var elementPaletteDictionary = skinElement != null ? skinElement.SvgPalettes : null;
                var commonPaletteDictionary = commonSkin.SvgPalettes;

                // When the common skin has no palettes, the element palettes alone are merged and
                // returned uncached. With neither, an empty palette is returned uncached.
                if (commonPaletteDictionary == null || commonPaletteDictionary.Count == 0)
                {
                    if (elementPaletteDictionary != null && elementPaletteDictionary.Count > 0)
                        return GetOnlyElementPalette(elementPaletteDictionary, commonSkin, stateName);
                    return result;
                }

                // not element palette
                if (elementPaletteDictionary == null || elementPaletteDictionary.Count == 0)
                    return GetSvgPalette(provider, stateName);

                // The common skin is captured here so later consumers of the palette can reach it.
                result.GetCommonSkin = () => commonSkin;

                SvgPalette commonNormalPalette = commonPaletteDictionary[ObjectState.Normal];
                SvgPalette elementTargetPalette = elementPaletteDictionary[stateName];
                SvgPalette elementNormalPalette = elementPaletteDictionary[ObjectState.Normal];
                SvgPalette commonTargetPalette = commonPaletteDictionary[stateName];

                // Merged in order: element state, element Normal, common state, common Normal.
                result = result.Merge(elementTargetPalette);
                result = result.Merge(elementNormalPalette);
                result = result.Merge(commonTargetPalette);
                result = result.Merge(commonNormalPalette);
                PaletteCache.Add(key, result);
                // Full is set on the instance already stored in the cache. It marks the palette as
                // element-level, which EnsureColorizationMode checks.
                result.Full = true;

                return result;
            }
        }

        /// <summary>
        /// Merges only the element's state and Normal palettes. The result is not cached.
        /// </summary>
        static ISvgPaletteProvider GetOnlyElementPalette(SvgPaletteDictionary skinElementPaletteDictionary, Skin commonSkin, string stateName)
        {
            var result = new SvgPalette();
            result.GetCommonSkin = () => commonSkin;
            SvgPalette elementTargetPalette = skinElementPaletteDictionary[stateName];
            SvgPalette elementNormalPalette = skinElementPaletteDictionary[ObjectState.Normal];

            result = result.Merge(elementTargetPalette);
            result = result.Merge(elementNormalPalette);
            return result;
        }

        /// <summary>
        /// Clears every cached palette. The next lookups rebuild them from the current skins.
        /// </summary>
        public static void ResetCache()
        {
            lock (((System.Collections.ICollection)PaletteCache).SyncRoot)
            {
                PaletteCache.Clear();
            }
        }

        internal static ISvgPaletteProvider GetCommonSvgPalette(SvgPalette palette)
        {
            lock (((System.Collections.ICollection)PaletteCache).SyncRoot)
            {
                // Finds the cache key that holds this exact palette instance. The default pair's
                // Key is null when there is no match.
                var pair = PaletteCache.FirstOrDefault(x => x.Value == palette);
                if (pair.Key != null)
                {
                    // Resolves the skin-level palette for the found key's skin name and state.
                    return GetSvgPalette(pair.Key);
                }
            }
            return palette;
        }
    }
}
