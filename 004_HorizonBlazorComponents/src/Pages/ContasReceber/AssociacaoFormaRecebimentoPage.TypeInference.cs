/*
 * Builds MudBlazor text fields and a table into a Blazor render tree, letting each generic
 * component's type parameter be inferred from the value or item collection passed in. Each public
 * numbered method is the entry point for one call site. The text-field entries forward to one of
 * three private builders: search, editable or read-only. The table entry builds its component
 * directly. Every builder opens the component at seq, adds its parameters at the caller's sequence
 * numbers, then closes it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace __Blazor.Horizon.Blazor.Components.Pages.ContasReceber.AssociacaoFormaRecebimentoPage;

/// <summary>
/// The type-inference helpers that AssociacaoFormaRecebimentoPage's render tree calls, one per
/// generic component, with the parameters the sibling AssociacaoFormaPagamento page names.
/// </summary>
internal static class TypeInference
{
    // Search fields: Value, Label, Variant, Margin, ReadOnly, Adornment, AdornmentIcon, OnAdornmentClick, Clearable, OnClearButtonClick.
    private static void Pesquisa<T>(RenderTreeBuilder b, int seq, int s0, T valor, int s1, string label, int s2, Variant variant, int s3, Margin margin, int s4, bool readOnly, int s5, Adornment adornment, int s6, string icone, int s7, EventCallback<MouseEventArgs> aoPesquisar, int s8, bool clearable, int s9, EventCallback<MouseEventArgs> aoLimpar)
    {
        // T is fixed by the type of valor, so a string value yields MudTextField<string>. The
        // values seq and s0..s9 come from the caller and should stay the same on every render so
        // the renderer can diff frames by position.
        b.OpenComponent<MudTextField<T>>(seq);
        // No ValueChanged is added, so typing is not reported back through this call. The page
        // hears only of the adornment click, through aoPesquisar, and the clear button, through
        // aoLimpar.
        b.AddComponentParameter(s0, "Value", valor);
        b.AddComponentParameter(s1, "Label", label);
        b.AddComponentParameter(s2, "Variant", variant);
        b.AddComponentParameter(s3, "Margin", margin);
        b.AddComponentParameter(s4, "ReadOnly", readOnly);
        b.AddComponentParameter(s5, "Adornment", adornment);
        b.AddComponentParameter(s6, "AdornmentIcon", icone);
        b.AddComponentParameter(s7, "OnAdornmentClick", aoPesquisar);
        b.AddComponentParameter(s8, "Clearable", clearable);
        b.AddComponentParameter(s9, "OnClearButtonClick", aoLimpar);
        b.CloseComponent();
    }

    // Typed fields: Label, Variant, Margin, Value, ValueChanged.
    private static void Texto<T>(RenderTreeBuilder b, int seq, int s0, string label, int s1, Variant variant, int s2, Margin margin, int s3, T valor, int s4, EventCallback<T> aoAlterar)
    {
        // T must match both valor and the EventCallback<T> in aoAlterar, so the shown value and
        // the callback that receives edits share one type. A mismatch fails at compile time rather
        // than at render time.
        b.OpenComponent<MudTextField<T>>(seq);
        b.AddComponentParameter(s0, "Label", label);
        b.AddComponentParameter(s1, "Variant", variant);
        b.AddComponentParameter(s2, "Margin", margin);
        // Value and ValueChanged together form a two-way binding: the field shows valor and hands
        // each edit to aoAlterar.
        b.AddComponentParameter(s3, "Value", valor);
        b.AddComponentParameter(s4, "ValueChanged", aoAlterar);
        b.CloseComponent();
    }

    // Read-only fields: Value, Label, Variant, ReadOnly.
    private static void Leitura<T>(RenderTreeBuilder b, int seq, int s0, T valor, int s1, string label, int s2, Variant variant, int s3, bool readOnly)
    {
        // Only four parameters are set, so Margin, adornments and the rest keep MudBlazor
        // defaults. If readOnly is false, the field is editable but has no callback to receive
        // edits.
        b.OpenComponent<MudTextField<T>>(seq);
        b.AddComponentParameter(s0, "Value", valor);
        b.AddComponentParameter(s1, "Label", label);
        b.AddComponentParameter(s2, "Variant", variant);
        b.AddComponentParameter(s3, "ReadOnly", readOnly);
        b.CloseComponent();
    }

    /// <summary>
    /// The four search entries are identical and all forward to Pesquisa, so a change there alters
    /// all four fields. Arguments a0..a9 map in order to valor through aoLimpar.
    /// </summary>
    public static void CreateMudTextField_0<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, Margin a3, int s4, bool a4, int s5, Adornment a5, int s6, string a6, int s7, EventCallback<MouseEventArgs> a7, int s8, bool a8, int s9, EventCallback<MouseEventArgs> a9) => Pesquisa(b, seq, s0, a0, s1, a1, s2, a2, s3, a3, s4, a4, s5, a5, s6, a6, s7, a7, s8, a8, s9, a9);
    public static void CreateMudTextField_1<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, Margin a3, int s4, bool a4, int s5, Adornment a5, int s6, string a6, int s7, EventCallback<MouseEventArgs> a7, int s8, bool a8, int s9, EventCallback<MouseEventArgs> a9) => Pesquisa(b, seq, s0, a0, s1, a1, s2, a2, s3, a3, s4, a4, s5, a5, s6, a6, s7, a7, s8, a8, s9, a9);
    public static void CreateMudTextField_2<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, Margin a3, int s4, bool a4, int s5, Adornment a5, int s6, string a6, int s7, EventCallback<MouseEventArgs> a7, int s8, bool a8, int s9, EventCallback<MouseEventArgs> a9) => Pesquisa(b, seq, s0, a0, s1, a1, s2, a2, s3, a3, s4, a4, s5, a5, s6, a6, s7, a7, s8, a8, s9, a9);
    public static void CreateMudTextField_3<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, Margin a3, int s4, bool a4, int s5, Adornment a5, int s6, string a6, int s7, EventCallback<MouseEventArgs> a7, int s8, bool a8, int s9, EventCallback<MouseEventArgs> a9) => Pesquisa(b, seq, s0, a0, s1, a1, s2, a2, s3, a3, s4, a4, s5, a5, s6, a6, s7, a7, s8, a8, s9, a9);
    /// <summary>
    /// Entries 4 and 5 forward to Texto. Their argument order differs from the search entries: the
    /// label comes first and the value fourth.
    /// </summary>
    public static void CreateMudTextField_4<T>(RenderTreeBuilder b, int seq, int s0, string a0, int s1, Variant a1, int s2, Margin a2, int s3, T a3, int s4, EventCallback<T> a4) => Texto(b, seq, s0, a0, s1, a1, s2, a2, s3, a3, s4, a4);
    public static void CreateMudTextField_5<T>(RenderTreeBuilder b, int seq, int s0, string a0, int s1, Variant a1, int s2, Margin a2, int s3, T a3, int s4, EventCallback<T> a4) => Texto(b, seq, s0, a0, s1, a1, s2, a2, s3, a3, s4, a4);

    // Table: Items, Hover, Dense, Striped, Elevation, Loading, HeaderContent, RowTemplate, NoRecordsContent, PagerContent.
    public static void CreateMudTable_6<T>(RenderTreeBuilder b, int seq, int s0, IEnumerable<T> a0, int s1, bool a1, int s2, bool a2, int s3, bool a3, int s4, int a4, int s5, bool a5, int s6, RenderFragment a6, int s7, RenderFragment<T> a7, int s8, RenderFragment a8, int s9, RenderFragment a9)
    {
        // T comes from Items. For example, with a List<string>, T is string and RowTemplate must
        // be a RenderFragment<string>.
        b.OpenComponent<MudTable<T>>(seq);
        b.AddComponentParameter(s0, "Items", a0);
        b.AddComponentParameter(s1, "Hover", a1);
        b.AddComponentParameter(s2, "Dense", a2);
        b.AddComponentParameter(s3, "Striped", a3);
        b.AddComponentParameter(s4, "Elevation", a4);
        b.AddComponentParameter(s5, "Loading", a5);
        // HeaderContent and PagerContent are plain fragments rendered for the table as a whole.
        // RowTemplate is applied to each item, and NoRecordsContent is shown when Items has no
        // entries.
        b.AddComponentParameter(s6, "HeaderContent", a6);
        b.AddComponentParameter(s7, "RowTemplate", a7);
        b.AddComponentParameter(s8, "NoRecordsContent", a8);
        b.AddComponentParameter(s9, "PagerContent", a9);
        b.CloseComponent();
    }

    /// <summary>
    /// The eight read-only entries all forward to Leitura. For example, CreateMudTextField_7(b, 10,
    /// 11, 42m, 12, "Total", 13, Variant.Outlined, 14, true) infers T as decimal. It emits
    /// MudTextField&lt;decimal&gt; at sequence 10, with Value 42 at 11, Label at 12, Variant at 13
    /// and ReadOnly at 14.
    /// </summary>
    public static void CreateMudTextField_7<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_8<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_9<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_10<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_11<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_12<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_13<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
    public static void CreateMudTextField_14<T>(RenderTreeBuilder b, int seq, int s0, T a0, int s1, string a1, int s2, Variant a2, int s3, bool a3) => Leitura(b, seq, s0, a0, s1, a1, s2, a2, s3, a3);
}
