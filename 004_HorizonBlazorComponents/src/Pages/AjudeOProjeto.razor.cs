/*
 * Renders a support page that fetches a JSON object of support links once at initialization, then
 * shows a spinner, a grid of four cards, or an error alert. BuildRenderTree writes the page title
 * and the container, RenderConteudo picks a branch from the loading flag and the fetched object,
 * and RenderParceiro and RenderPix build the individual cards. OnInitializedAsync writes _links
 * and clears _carregando, and the render that follows reads both. Partner buttons call AbrirLink,
 * which starts an operating-system process to open a URL. The payment button calls CopiarPix,
 * which writes the key to the browser clipboard through JS interop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace Horizon.Blazor.Components.Pages;

[Route("/ajudeoprojeto")]
public class AjudeOProjeto : ComponentBase
{
    /// <summary>
    /// SVG path markup handed unchanged to the payment button as its StartIcon parameter.
    /// </summary>
    private const string IconeCopiar = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";

    /// <summary>
    /// Only used through null-conditional calls in CopiarPix, so feedback messages are skipped when
    /// it is null.
    /// </summary>
    [Inject] private ISnackbar? Snackbar { get; set; }
    [Inject] private HttpClient Http { get; set; } = default!;
    [Inject] private IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// Starts true so the render that happens while OnInitializedAsync awaits the fetch shows the
    /// spinner; only the finally block there sets it false.
    /// </summary>
    private bool _carregando = true;
    /// <summary>
    /// Stays null when the request throws or the body deserializes to null, and either case sends
    /// RenderConteudo to the error alert.
    /// </summary>
    private LinksApoio? _links;

    /// <summary>
    /// Deserialization target for the fetched JSON; properties missing from the JSON keep their
    /// empty-string defaults, which AbrirLink and CopiarPix treat as nothing to do.
    /// </summary>
    public class LinksApoio
    {
        public string MercadoLivreUrl { get; set; } = string.Empty;
        public string AmazonUrl { get; set; } = string.Empty;
        public string ShopeeUrl { get; set; } = string.Empty;
        public string PixChave { get; set; } = string.Empty;
        public string PixQrCodeUrl { get; set; } = string.Empty;
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so the renderer can diff successive renders;
    /// each nested fragment has its own sequence space, which is why inner lambdas can reuse small
    /// numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titulo => titulo.AddContent(2, "Apoie o Horizon Desk")));
        builder.CloseComponent();

        builder.OpenComponent<MudContainer>(3);
        builder.AddComponentParameter(4, "MaxWidth", MaxWidth.Large);
        builder.AddComponentParameter(5, "Class", "mt-4");
        // The body is a method group cast to RenderFragment, so RenderConteudo runs again and
        // reads the current fields each time the container renders its content.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderConteudo);
        builder.CloseComponent();
    }

    private void RenderConteudo(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(10);
        builder.AddComponentParameter(11, "Typo", Typo.h4);
        builder.AddComponentParameter(12, "Align", Align.Center);
        builder.AddComponentParameter(13, "Color", Color.Primary);
        builder.AddComponentParameter(14, "Class", "mb-2");
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(texto => texto.AddContent(16, "Apoie o Desenvolvimento")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(20);
        builder.AddComponentParameter(21, "Typo", Typo.body1);
        builder.AddComponentParameter(22, "Align", Align.Center);
        builder.AddComponentParameter(23, "Color", Color.Secondary);
        builder.AddComponentParameter(24, "Class", "mb-8");
        builder.AddAttribute(25, "ChildContent", (RenderFragment)(texto => texto.AddContent(26,
            "O Horizon Desk é mantido com dedicação. Você pode apoiar o projeto comprando através dos nossos links parceiros ou enviando um PIX.")));
        builder.CloseComponent();

        // Three mutually exclusive states: loading, loaded, and failed. Each branch uses its own
        // block of sequence numbers (30s, 50s, 60s), so switching from the spinner to the grid
        // replaces one subtree rather than patching it.
        if (_carregando)
        {
            builder.OpenComponent<MudStack>(30);
            builder.AddComponentParameter(31, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddComponentParameter(32, "Justify", (Justify?)Justify.Center);
            builder.AddComponentParameter(33, "Class", "mt-10");
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(pilha =>
            {
                pilha.OpenComponent<MudProgressCircular>(35);
                pilha.AddComponentParameter(36, "Color", Color.Primary);
                pilha.AddComponentParameter(37, "Indeterminate", true);
                pilha.AddComponentParameter(38, "Size", Size.Large);
                pilha.CloseComponent();

                pilha.OpenComponent<MudText>(39);
                pilha.AddAttribute(40, "ChildContent", (RenderFragment)(texto => texto.AddContent(41, "Buscando parceiros...")));
                pilha.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (_links != null)
        {
            // Copied to a local for RenderPix, which needs a non-null object; the click lambdas
            // below read _links when clicked, by which point it has been set.
            var links = _links;
            builder.OpenComponent<MudGrid>(50);
            builder.AddComponentParameter(51, "Justify", Justify.Center);
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(grade =>
            {
                RenderParceiro(grade, "assets/ml-logo.png", "Mercado Livre", "Comprar no ML", Color.Warning, null,
                    () => AbrirLink(_links!.MercadoLivreUrl));
                RenderParceiro(grade, "assets/amazon-logo.png", "Amazon", "Comprar na Amazon", Color.Dark, null,
                    () => AbrirLink(_links!.AmazonUrl));
                // This card passes a style string and no color, so RenderParceiro adds Style and
                // omits Color for its button.
                RenderParceiro(grade, "assets/shopee-logo.png", "Shopee", "Comprar na Shopee", null, "background-color: #ee4d2d; color: white;",
                    () => AbrirLink(_links!.ShopeeUrl));
                RenderPix(grade, links);
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudAlert>(60);
            builder.AddComponentParameter(61, "Severity", Severity.Error);
            builder.AddComponentParameter(62, "Class", "mt-4");
            builder.AddAttribute(63, "ChildContent", (RenderFragment)(texto => texto.AddContent(64, "Não foi possível carregar os links de apoio no momento.")));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds one responsive card with an image, a title and a button. Color and style are
    /// optional, and each is added as a parameter only when supplied, which leaves MudButton's own
    /// defaults in place otherwise.
    /// </summary>
    private void RenderParceiro(RenderTreeBuilder builder, string imagem, string titulo, string textoBotao, Color? corBotao, string? estiloBotao, Action aoClicar)
    {
        builder.OpenComponent<MudItem>(100);
        // Column spans out of 12: a card takes a full row on the smallest screens, half a row on
        // small ones (12/6 = 2 per row), and a quarter on medium and wider (12/3 = 4), so the four
        // cards fill one row.
        builder.AddComponentParameter(101, "xs", 12);
        builder.AddComponentParameter(102, "sm", 6);
        builder.AddComponentParameter(103, "md", 3);
        builder.AddAttribute(104, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudCard>(105);
            item.AddComponentParameter(106, "Elevation", 3);
            // Full height plus a flex column lets mt-auto on the actions push each button to the
            // bottom of its card, so buttons line up across cards with different text lengths.
            item.AddComponentParameter(107, "Class", "h-100 d-flex flex-column rounded-lg");
            item.AddAttribute(108, "ChildContent", (RenderFragment)(cartao =>
            {
                cartao.OpenComponent<MudCardMedia>(109);
                cartao.AddComponentParameter(110, "Image", imagem);
                cartao.AddComponentParameter(111, "Height", 150);
                cartao.AddComponentParameter(112, "Style", "background-size: contain;");
                cartao.CloseComponent();

                cartao.OpenComponent<MudCardContent>(113);
                cartao.AddAttribute(114, "ChildContent", (RenderFragment)(conteudo =>
                {
                    conteudo.OpenComponent<MudText>(115);
                    conteudo.AddComponentParameter(116, "Typo", Typo.h6);
                    conteudo.AddComponentParameter(117, "Align", Align.Center);
                    conteudo.AddAttribute(118, "ChildContent", (RenderFragment)(texto => texto.AddContent(119, titulo)));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();

                cartao.OpenComponent<MudCardActions>(120);
                cartao.AddComponentParameter(121, "Class", "mt-auto justify-center pb-4");
                cartao.AddAttribute(122, "ChildContent", (RenderFragment)(acoes =>
                {
                    acoes.OpenComponent<MudButton>(123);
                    acoes.AddComponentParameter(124, "Variant", Variant.Filled);
                    if (corBotao.HasValue)
                        acoes.AddComponentParameter(125, "Color", corBotao.Value);
                    if (estiloBotao != null)
                        acoes.AddComponentParameter(126, "Style", estiloBotao);
                    // Passing this as the receiver makes the component re-render after the handler
                    // runs.
                    acoes.AddComponentParameter(127, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, aoClicar));
                    acoes.AddAttribute(128, "ChildContent", (RenderFragment)(texto => texto.AddContent(129, textoBotao)));
                    acoes.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses the same grid sizing and card layout as RenderParceiro, but the image and caption come
    /// from the fetched object, and the button copies a value instead of opening a link.
    /// </summary>
    private void RenderPix(RenderTreeBuilder builder, LinksApoio links)
    {
        builder.OpenComponent<MudItem>(200);
        builder.AddComponentParameter(201, "xs", 12);
        builder.AddComponentParameter(202, "sm", 6);
        builder.AddComponentParameter(203, "md", 3);
        builder.AddAttribute(204, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudCard>(205);
            item.AddComponentParameter(206, "Elevation", 3);
            item.AddComponentParameter(207, "Class", "h-100 d-flex flex-column rounded-lg");
            item.AddComponentParameter(208, "Style", "border: 1px solid #32bcad;");
            item.AddAttribute(209, "ChildContent", (RenderFragment)(cartao =>
            {
                cartao.OpenComponent<MudCardMedia>(210);
                cartao.AddComponentParameter(211, "Image", links.PixQrCodeUrl);
                cartao.AddComponentParameter(212, "Height", 150);
                cartao.AddComponentParameter(213, "Style", "background-size: contain;");
                cartao.CloseComponent();

                cartao.OpenComponent<MudCardContent>(214);
                cartao.AddAttribute(215, "ChildContent", (RenderFragment)(conteudo =>
                {
                    conteudo.OpenComponent<MudText>(216);
                    conteudo.AddComponentParameter(217, "Typo", Typo.h6);
                    conteudo.AddComponentParameter(218, "Align", Align.Center);
                    conteudo.AddComponentParameter(219, "Style", "color: #32bcad;");
                    conteudo.AddAttribute(220, "ChildContent", (RenderFragment)(texto => texto.AddContent(221, "Apoio via PIX")));
                    conteudo.CloseComponent();

                    conteudo.OpenComponent<MudText>(222);
                    conteudo.AddComponentParameter(223, "Typo", Typo.caption);
                    conteudo.AddComponentParameter(224, "Align", Align.Center);
                    conteudo.AddComponentParameter(225, "Class", "d-block mt-2");
                    // Shows the key as text so it can still be read if copying fails.
                    conteudo.AddAttribute(226, "ChildContent", (RenderFragment)(texto => texto.AddContent(227, links.PixChave)));
                    conteudo.CloseComponent();
                }));
                cartao.CloseComponent();

                cartao.OpenComponent<MudCardActions>(228);
                cartao.AddComponentParameter(229, "Class", "mt-auto justify-center pb-4");
                cartao.AddAttribute(230, "ChildContent", (RenderFragment)(acoes =>
                {
                    acoes.OpenComponent<MudButton>(231);
                    acoes.AddComponentParameter(232, "Variant", Variant.Outlined);
                    acoes.AddComponentParameter(233, "StartIcon", IconeCopiar);
                    acoes.AddComponentParameter(234, "Style", "color: #32bcad; border-color: #32bcad;");
                    acoes.AddComponentParameter(235, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CopiarPix));
                    acoes.AddAttribute(236, "ChildContent", (RenderFragment)(texto => texto.AddContent(237, "Copiar Chave")));
                    acoes.CloseComponent();
                }));
                cartao.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Blazor renders once when this method first yields at the await and again after the returned
    /// task completes, so the two renders show the spinner and then either the grid or the alert.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // GetFromJsonAsync throws on a non-success status code or on malformed JSON, and both
            // cases land in the catch.
            _links = await Http.GetFromJsonAsync<LinksApoio>("https://www.apoio-projeto.example/api/apoio.json");
        }
        catch (Exception ex)
        {
            // The failure only goes to the console; the user sees the alert because _links is
            // still null.
            Console.WriteLine($"Erro ao buscar links: {ex.Message}");
        }
        finally
        {
            // Placed in finally so the spinner is cleared on success and on failure alike.
            _carregando = false;
        }
    }

    /// <summary>
    /// Starts a process on the machine running this code to open the URL. It ignores empty values
    /// and anything that is not an absolute http or https URI, such as a relative path or a mailto
    /// address.
    /// </summary>
    private void AbrirLink(string url)
    {
        if (string.IsNullOrWhiteSpace(url)) return;
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) return;

        try
        {
            // UseShellExecute lets the operating system pass the URL to its default handler
            // instead of treating it as an executable path.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = url, UseShellExecute = true });
        }
        catch
        {
            // Fallback para Linux (Evita o erro de "No such file or directory" do CreateProcess)
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
            {
                // Passes the original string to xdg-open, the desktop's default opener.
                System.Diagnostics.Process.Start("xdg-open", url);
            }
            // Fallback para Windows
            else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
            {
                var safeUrl = uri.AbsoluteUri.Replace("&", "^&");
                // CreateNoWindow keeps a cmd console window from appearing.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd", $"/c start {safeUrl}") { CreateNoWindow = true });
            }
        }
    }

    private async Task CopiarPix()
    {
        // Does nothing when no object was loaded or the key is blank.
        if (!string.IsNullOrWhiteSpace(_links?.PixChave))
        {
            try
            {
                // Calls the browser Clipboard API's writeText; a rejection on the browser side
                // arrives here as a JSException.
                await JS.InvokeVoidAsync("navigator.clipboard.writeText", _links!.PixChave);
            }
            catch (JSException)
            {
                Snackbar?.Add("Não foi possível copiar a chave PIX.", Severity.Error);
                // Returns early so the success message is not shown as well.
                return;
            }

            Snackbar?.Add("Chave PIX copiada para a área de transferência!", Severity.Success);
        }
    }
}
