using System;
using System.Collections.Generic;

namespace ProductKey
{
    // High-level interface for working with SAP product-key strings.
    public interface IProductKeySAP
    {
        // The main product/model derived from the key (e.g. CD2000).
        String GetModel { get; }

        // Detailed function/model string.
        String GetFunction { get; }

        // Sensor configuration as string array (can have multiple options).
        String[] GetSensors { get; }

        // Parsed key attributes as a list of KeyInfo.
        List<KeyInfo> Attributes { get; }

        // Articles associated with the key.
        List<Tuple<ProductKeySAP.EnumArticles, String>> Articles { get; }

        // Initialize/parse a product-key string. Returns true on success.
        bool Initialize(String text);
    }
}
