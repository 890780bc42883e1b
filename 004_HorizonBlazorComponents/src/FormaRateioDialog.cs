/*
 * Shows a MudBlazor dialog that splits one installment's amount across several payment or receipt
 * forms (PIX, boleto and the other TipoForma values). The render tree is built by hand from
 * private fragment methods. OnInitializedAsync loads the saved splits for ParcelaId into the
 * working list Rateios and resets the form. The user then adds, edits or removes entries, which
 * moves objects between the list and the single form buffer NovoRateio. SalvarAsync sends the
 * whole list to the repository only once the remaining balance is exactly zero. EhPagamento
 * selects which repository methods are used for loading and saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Horizon.Application.Interfaces.Repositories.FormasPagamentoRecebimento;
using Horizon.Application.DTOs.FormasPagamentoRecebimento;
using Horizon.Domain.Entities.Essenciais;
using Horizon.Domain.Enuns;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Horizon.Blazor.Components
{
    public class FormaRateioDialog : ComponentBase
    {
        /// <summary>
        /// Supplied by the dialog host. SalvarAsync closes through it with DialogResult.Ok(true) on
        /// success, and Cancelar cancels through it.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }

        [Inject] private IFormaPagamentoRecebimentoRepository Repo { get; set; } = null!;
        [Inject] private ISnackbar Snackbar { get; set; } = null!;

        /// <summary>
        /// Identifies the installment whose splits are loaded and saved. It is also copied into
        /// each new form buffer.
        /// </summary>
        [Parameter] public int ParcelaId { get; set; }
        /// <summary>
        /// When true, the payment repository methods are used and the person is called "credor";
        /// when false, the receipt methods are used and the person is "cliente".
        /// </summary>
        [Parameter] public bool EhPagamento { get; set; } = true;
        /// <summary>
        /// Every split must add up to this amount before saving. When it is zero or negative, value
        /// and percentage are no longer converted into each other.
        /// </summary>
        [Parameter] public decimal ValorTotalParcela { get; set; }

        // PIX cadastrado na pessoa (para pagamento: Credor; para recebimento: Cliente)
        [Parameter] public string? ChavePixPadrao { get; set; }

        // lista de chaves PIX cadastradas ao autocomplete
        [Parameter] public List<string> ChavesPix { get; set; } = new();

        /// <summary>
        /// Holds the committed splits shown in the table and sent on save. An entry being edited is
        /// taken out of this list, so its amount counts back into ValorRestante.
        /// </summary>
        private List<FormaPagamentoRecebimentoRateioCommand> Rateios = new();
        /// <summary>
        /// Form buffer bound to the input fields. It is either a fresh object from
        /// PrepararNovoRateio or the very object taken out of Rateios by EditarRateio.
        /// </summary>
        private FormaPagamentoRecebimentoRateioCommand NovoRateio = new();
        /// <summary>
        /// Set by EditarRateio and cleared only in PrepararNovoRateio. While it is set, starting a
        /// second edit is refused, and RemoverRateio does not reset the form.
        /// </summary>
        private bool editando = false;

        private string? ErroMensagem = null;
        /// <summary>
        /// True only while SalvarAsync awaits the repository. It disables the save button so a
        /// second click cannot start a second save.
        /// </summary>
        private bool salvando = false;

        /// <summary>
        /// Autocomplete source built once at initialization from ChavesPix plus ChavePixPadrao.
        /// </summary>
        private List<string> chavesDisponiveis = new();

        private string Operacao => EhPagamento ? "Pagamento" : "Recebimento";
        private string Pessoa => EhPagamento ? "credor" : "cliente";

        /// <summary>
        /// Math.Round on decimal rounds half to even by default, so a remainder of 0.125 becomes
        /// 0.12. Example: a total of 100.00 with splits of 33.33 and 33.33 leaves 33.34. The value
        /// goes negative when the splits exceed the total, for example after a discount shrank the
        /// installment.
        /// </summary>
        private decimal ValorRestante => Math.Round(ValorTotalParcela - Rateios.Sum(r => r.Valor), 2);

        /// <summary>
        /// True for any non-zero remainder once at least one split exists. This covers leftover
        /// balance, over-allocation, and the state after the first of several splits has been
        /// added.
        /// </summary>
        private bool AvisoDivergencia => Rateios.Count > 0 && ValorRestante != 0;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers passed to the builder are fixed literals, which is what
            // Blazor's diffing relies on. Each frame keeps its own number even inside conditional
            // branches, which is why numbers skip, such as 4 after 3.
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "DialogContent", (RenderFragment)RenderConteudo);
            builder.AddComponentParameter(2, "DialogActions", (RenderFragment)RenderAcoes);
            builder.CloseComponent();
        }

        private void RenderConteudo(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.subtitle1);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto =>
            {
                texto.AddContent(0, "Valor da Parcela: ");
                texto.OpenElement(1, "strong");
                texto.AddContent(2, ValorTotalParcela.ToString("C2"));
                texto.CloseElement();
                texto.AddContent(3, " | Restante a Ratear: ");
                texto.OpenElement(4, "strong");
                texto.AddContent(5, ValorRestante.ToString("C2"));
                texto.CloseElement();
            }));
            builder.CloseComponent();

            // Warning block; its sequence range 4–7 is used only when the alert is present.
            if (AvisoDivergencia)
            {
                builder.OpenComponent<MudAlert>(4);
                builder.AddComponentParameter(5, "Severity", Severity.Warning);
                builder.AddComponentParameter(6, "Class", "mb-4");
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(aviso =>
                    aviso.AddContent(0, "O valor da parcela mudou desde a última associação (acréscimo ou desconto). Ajuste os rateios até o restante ficar zerado.")));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudPaper>(8);
            builder.AddComponentParameter(9, "Class", "pa-4 mb-4");
            builder.AddComponentParameter(10, "Elevation", 1);
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(papel =>
            {
                papel.OpenComponent<MudGrid>(0);
                papel.AddComponentParameter(1, "ChildContent", (RenderFragment)RenderFormulario);
                papel.CloseComponent();
            }));
            builder.CloseComponent();

            // The table is bound to the same list instance that is mutated in place. A re-render
            // after each event handler refreshes the rows.
            builder.OpenComponent<MudTable<FormaPagamentoRecebimentoRateioCommand>>(12);
            builder.AddComponentParameter(13, "Items", Rateios);
            builder.AddComponentParameter(14, "Hover", true);
            builder.AddComponentParameter(15, "Dense", true);
            builder.AddComponentParameter(16, "Elevation", 0);
            builder.AddComponentParameter(17, "HeaderContent", (RenderFragment)RenderCabecalho);
            builder.AddComponentParameter(18, "RowTemplate", (RenderFragment<FormaPagamentoRecebimentoRateioCommand>)RenderLinha);
            builder.AddComponentParameter(19, "NoRecordsContent", (RenderFragment)RenderSemRegistros);
            builder.CloseComponent();

            // ErroMensagem is cleared at the start of every action handler. The alert therefore
            // shows only the latest validation or save failure.
            if (ErroMensagem != null)
            {
                builder.OpenComponent<MudAlert>(20);
                builder.AddComponentParameter(21, "Severity", Severity.Error);
                builder.AddComponentParameter(22, "Class", "mt-3");
                builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(erro => erro.AddContent(0, ErroMensagem)));
                builder.CloseComponent();
            }
        }

        private void RenderFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 4);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
            {
                // Changing the type goes through AoMudarTipo, so type-specific fields from the
                // previous type do not linger in the buffer.
                item.OpenComponent<MudSelect<TipoForma>>(0);
                item.AddComponentParameter(1, "Label", "Forma de " + Operacao);
                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                item.AddComponentParameter(3, "Value", NovoRateio.Tipo);
                item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<TipoForma>(this, valor =>
                {
                    NovoRateio.Tipo = valor;
                    AoMudarTipo();
                }));
                item.AddComponentParameter(5, "ChildContent", (RenderFragment)(opcoes =>
                {
                    foreach (var tipo in Enum.GetValues<TipoForma>())
                    {
                        opcoes.OpenComponent<MudSelectItem<TipoForma>>(0);
                        opcoes.AddComponentParameter(1, "Value", tipo);
                        opcoes.AddComponentParameter(2, "ChildContent", (RenderFragment)(opcao => opcao.AddContent(0, Rotulo(tipo))));
                        opcoes.CloseComponent();
                    }
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(4);
            builder.AddComponentParameter(5, "xs", 12);
            builder.AddComponentParameter(6, "md", 4);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudNumericField<decimal>>(0);
                item.AddComponentParameter(1, "Label", "Valor (R$)");
                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                item.AddComponentParameter(3, "Format", "N2");
                item.AddComponentParameter(4, "Min", 0m);
                item.AddComponentParameter(5, "Value", NovoRateio.Valor);
                // Typing a value recomputes the percentage. Example: 25 on a total of 200 gives
                // 12.50.
                item.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor =>
                {
                    NovoRateio.Valor = valor;
                    CalcularPercentual();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(8);
            builder.AddComponentParameter(9, "xs", 12);
            builder.AddComponentParameter(10, "md", 4);
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudNumericField<decimal>>(0);
                item.AddComponentParameter(1, "Label", "Percentual (%)");
                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                item.AddComponentParameter(3, "Format", "N2");
                item.AddComponentParameter(4, "Min", 0m);
                item.AddComponentParameter(5, "Max", 100m);
                item.AddComponentParameter(6, "Value", NovoRateio.Percentual);
                // Typing a percentage recomputes the value, the reverse of the Valor field.
                // Because both directions round to two decimals, a round trip can drift by a cent.
                item.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, valor =>
                {
                    NovoRateio.Percentual = valor;
                    CalcularValor();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            // Only one of the type-specific blocks is rendered. PIX shows the key autocomplete,
            // Boleto shows number and barcode, and other types show none. Each branch has its own
            // sequence range.
            if (NovoRateio.Tipo == TipoForma.Pix)
            {
                builder.OpenComponent<MudItem>(12);
                builder.AddComponentParameter(13, "xs", 12);
                builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudAutocomplete<string>>(0);
                    item.AddComponentParameter(1, "Label", "Chave PIX");
                    item.AddComponentParameter(2, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<string>>>(BuscarChaves));
                    // CoerceValue makes MudAutocomplete keep typed text as the value, so a key not
                    // in chavesDisponiveis can still be entered, as the helper text states.
                    item.AddComponentParameter(3, "CoerceValue", true);
                    item.AddComponentParameter(4, "CoerceText", false);
                    item.AddComponentParameter(5, "OpenOnFocus", true);
                    item.AddComponentParameter(6, "Variant", Variant.Outlined);
                    item.AddComponentParameter(7, "HelperText", "Selecione uma chave cadastrada do " + Pessoa + " ou digite outra.");
                    item.AddComponentParameter(8, "Value", NovoRateio.ChavePix);
                    item.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => NovoRateio.ChavePix = valor));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (NovoRateio.Tipo == TipoForma.Boleto)
            {
                builder.OpenComponent<MudItem>(15);
                builder.AddComponentParameter(16, "xs", 12);
                builder.AddComponentParameter(17, "md", 4);
                builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    item.AddComponentParameter(1, "Label", "Número do Boleto");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Value", NovoRateio.NumeroBoleto);
                    item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => NovoRateio.NumeroBoleto = valor));
                    item.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudItem>(19);
                builder.AddComponentParameter(20, "xs", 12);
                builder.AddComponentParameter(21, "md", 8);
                builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(0);
                    item.AddComponentParameter(1, "Label", "Código de Barras");
                    item.AddComponentParameter(2, "Variant", Variant.Outlined);
                    item.AddComponentParameter(3, "Value", NovoRateio.CodigoBarras);
                    item.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => NovoRateio.CodigoBarras = valor));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<MudItem>(23);
            builder.AddComponentParameter(24, "xs", 12);
            builder.AddComponentParameter(25, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTextField<string>>(0);
                item.AddComponentParameter(1, "Label", "Observação");
                item.AddComponentParameter(2, "Variant", Variant.Outlined);
                item.AddComponentParameter(3, "Lines", 2);
                item.AddComponentParameter(4, "Value", NovoRateio.Observacao);
                item.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => NovoRateio.Observacao = valor));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(26);
            builder.AddComponentParameter(27, "xs", 12);
            builder.AddComponentParameter(28, "Class", "text-right");
            builder.AddComponentParameter(29, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudButton>(0);
                item.AddComponentParameter(1, "Variant", Variant.Filled);
                item.AddComponentParameter(2, "Color", Color.Secondary);
                // Validates the buffer and appends it. Validation failures appear in the error
                // alert below the table.
                item.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AdicionarRateio));
                item.AddComponentParameter(4, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Adicionar ao Rateio")));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderCabecalho(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTh>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(th => th.AddContent(0, "Forma")));
            builder.CloseComponent();

            builder.OpenComponent<MudTh>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(th => th.AddContent(0, "Detalhes")));
            builder.CloseComponent();

            builder.OpenComponent<MudTh>(4);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(th => th.AddContent(0, "%")));
            builder.CloseComponent();

            builder.OpenComponent<MudTh>(6);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(th => th.AddContent(0, "Valor (R$)")));
            builder.CloseComponent();

            // Empty header cell above the edit and delete buttons of each row.
            builder.OpenComponent<MudTh>(8);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each row's fragment captures its own split object. The edit and delete buttons therefore
        /// act on that exact instance, and List.Remove locates it through the object's equality.
        /// </summary>
        private RenderFragment RenderLinha(FormaPagamentoRecebimentoRateioCommand rateio) => builder =>
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddComponentParameter(1, "DataLabel", "Forma");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(td => td.AddContent(0, Rotulo(rateio.Tipo))));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(3);
            builder.AddComponentParameter(4, "DataLabel", "Detalhes");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(td => td.AddContent(0, Detalhes(rateio))));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(6);
            builder.AddComponentParameter(7, "DataLabel", "%");
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(td => td.AddContent(0, rateio.Percentual.ToString("N2"))));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(9);
            builder.AddComponentParameter(10, "DataLabel", "Valor");
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(td => td.AddContent(0, rateio.Valor.ToString("N2"))));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(12);
            builder.AddComponentParameter(13, "Style", "white-space:nowrap");
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudIconButton>(0);
                td.AddComponentParameter(1, "Icon", Icons.Material.Filled.Edit);
                td.AddComponentParameter(2, "Color", Color.Warning);
                td.AddComponentParameter(3, "Size", Size.Small);
                // Pulls this row out of the table into the form for editing.
                td.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditarRateio(rateio)));
                td.CloseComponent();

                td.OpenComponent<MudIconButton>(5);
                td.AddComponentParameter(6, "Icon", Icons.Material.Filled.Delete);
                td.AddComponentParameter(7, "Color", Color.Error);
                td.AddComponentParameter(8, "Size", Size.Small);
                td.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoverRateio(rateio)));
                td.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private void RenderSemRegistros(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body2);
            builder.AddComponentParameter(2, "Color", Color.Secondary);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(texto => texto.AddContent(0, "Nenhuma forma adicionada.")));
            builder.CloseComponent();
        }

        private void RenderAcoes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancelar));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Cancelar")));
            builder.CloseComponent();

            builder.OpenComponent<MudButton>(3);
            builder.AddComponentParameter(4, "Color", Color.Primary);
            builder.AddComponentParameter(5, "Variant", Variant.Filled);
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SalvarAsync));
            // Saving is allowed only with at least one split and a remainder of exactly zero. For
            // example, 99.99 allocated on 100.00 leaves 0.01 and keeps the button disabled.
            builder.AddComponentParameter(7, "Disabled", salvando || Rateios.Count == 0 || ValorRestante != 0);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(botao => botao.AddContent(0, "Salvar Definitivo")));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            chavesDisponiveis = (ChavesPix ?? new List<string>())
                .Append(ChavePixPadrao ?? string.Empty)
                .Where(c => !string.IsNullOrWhiteSpace(c))
                .Distinct()
                .ToList();

            // Loads the splits already saved for this installment, so reopening the dialog
            // continues from the stored state.
            var rateios = EhPagamento
                ? await Repo.ObterRateiosPagamentoPorParcelaAsync(ParcelaId)
                : await Repo.ObterRateiosRecebimentoPorParcelaAsync(ParcelaId);

            Rateios = rateios.ToList();

            // Must run after Rateios is filled, because the default amount is taken from
            // ValorRestante.
            PrepararNovoRateio();
        }

        /// <summary>
        /// Only PIX gets a custom label. Every other type shows its enum name.
        /// </summary>
        private static string Rotulo(TipoForma tipo) => tipo switch
        {
            TipoForma.Pix => "PIX",
            _ => tipo.ToString()
        };

        /// <summary>
        /// For Boleto, the number and barcode are joined with " · " and blank parts are skipped:
        /// number "123" with no barcode shows just "123". Types other than PIX and Boleto show the
        /// observation text instead.
        /// </summary>
        private static string Detalhes(FormaPagamentoRecebimentoRateioCommand r) => r.Tipo switch
        {
            TipoForma.Pix => r.ChavePix ?? "",
            TipoForma.Boleto => string.Join(" · ", new[] { r.NumeroBoleto, r.CodigoBarras }.Where(x => !string.IsNullOrWhiteSpace(x))),
            _ => r.Observacao ?? ""
        };

        /// <summary>
        /// Empty or whitespace input returns every key. Otherwise it returns keys containing the
        /// text, ignoring case. Filtering is synchronous, so the cancellation token is not used.
        /// </summary>
        private Task<IEnumerable<string>> BuscarChaves(string texto, CancellationToken ct)
        {
            return Task.FromResult(chavesDisponiveis
                .Where(c => string.IsNullOrWhiteSpace(texto) || c.Contains(texto, StringComparison.OrdinalIgnoreCase)));
        }

        private void PrepararNovoRateio()
        {
            // Creates a new object rather than clearing the old one. The instance just added to
            // Rateios therefore stays unchanged in the table. The default amount is the remaining
            // balance, or 0 when nothing (or less than nothing) is left. Example: total 100 with
            // 70 allocated pre-fills 30.
            NovoRateio = new FormaPagamentoRecebimentoRateioCommand
            {
                ParcelaId = ParcelaId,
                Tipo = TipoForma.Pix,
                ChavePix = ChavePixPadrao,
                Valor = ValorRestante > 0 ? ValorRestante : 0
            };
            editando = false;
            // Derives the percentage for the pre-filled amount. With 30 of 100 the field shows
            // 30.00.
            CalcularPercentual();
        }

        private void AoMudarTipo()
        {
            // Leaving PIX clears the key, so coming back to PIX pre-fills the default key again
            // through ??=. A key typed while still on PIX is kept.
            if (NovoRateio.Tipo == TipoForma.Pix)
                NovoRateio.ChavePix ??= ChavePixPadrao;
            else
                NovoRateio.ChavePix = null;

            // Boleto fields are cleared for every other type, so a saved split only carries the
            // details of its own type.
            if (NovoRateio.Tipo != TipoForma.Boleto)
            {
                NovoRateio.NumeroBoleto = null;
                NovoRateio.CodigoBarras = null;
            }
        }

        private void CalcularPercentual()
        {
            // The guard prevents division by zero. With a total of zero or less, the percentage
            // keeps its previous value.
            if (ValorTotalParcela > 0)
                NovoRateio.Percentual = Math.Round((NovoRateio.Valor / ValorTotalParcela) * 100, 2);
        }

        private void CalcularValor()
        {
            // Example: 33.33% of 100.00 gives 33.33, and 50% of 0.03 gives 0.015, which rounds
            // half to even to 0.02.
            if (ValorTotalParcela > 0)
                NovoRateio.Valor = Math.Round((NovoRateio.Percentual / 100) * ValorTotalParcela, 2);
        }

        private void AdicionarRateio()
        {
            ErroMensagem = null;

            // Checks run in order, and only the first failure is reported.
            if (NovoRateio.Valor <= 0)
            {
                ErroMensagem = "Informe um valor maior que zero.";
                return;
            }

            // During an edit, the split being edited is already out of Rateios, so its own amount
            // is available again. Example: total 100 split 60/40; editing the 40 raises the
            // remainder to 40, so 40 can be re-added.
            if (NovoRateio.Valor > ValorRestante)
            {
                ErroMensagem = "Valor informado excede o saldo restante da parcela.";
                return;
            }

            if (NovoRateio.Tipo == TipoForma.Pix && string.IsNullOrWhiteSpace(NovoRateio.ChavePix))
            {
                ErroMensagem = "Informe a chave PIX.";
                return;
            }

            // A boleto needs at least one identifier, either the number or the barcode.
            if (NovoRateio.Tipo == TipoForma.Boleto
                && string.IsNullOrWhiteSpace(NovoRateio.NumeroBoleto)
                && string.IsNullOrWhiteSpace(NovoRateio.CodigoBarras))
            {
                ErroMensagem = "Informe o número ou o código de barras do boleto.";
                return;
            }

            // Adds the buffer instance itself. The following reset replaces NovoRateio, so later
            // typing does not alter this entry.
            Rateios.Add(NovoRateio);
            // Also clears editando, which ends any edit in progress.
            PrepararNovoRateio();
        }

        private void EditarRateio(FormaPagamentoRecebimentoRateioCommand rateio)
        {
            ErroMensagem = null;
            // The split under edit exists only in NovoRateio. Replacing the buffer with another
            // row would drop it from the list entirely, so a second edit is refused until the
            // current one is added back.
            if (editando)
            {
                ErroMensagem = "Conclua a edição do rateio atual antes de editar outro.";
                return;
            }
            // Whatever was typed in the form is replaced by the row's own values. The row leaves
            // the table until AdicionarRateio puts it back.
            Rateios.Remove(rateio);
            NovoRateio = rateio;
            editando = true;
        }

        /// <summary>
        /// Unless a part is under edit, the form is reset so its default amount reflects the
        /// balance that was just freed, and anything typed in the form is discarded.
        /// </summary>
        private void RemoverRateio(FormaPagamentoRecebimentoRateioCommand rateio)
        {
            Rateios.Remove(rateio);
            if (!editando)
                PrepararNovoRateio();
        }

        private async Task SalvarAsync()
        {
            ErroMensagem = null;

            // Repeats the disabled-button rule on the server side of the click, so a split that
            // does not add up exactly is not sent.
            if (ValorRestante != 0)
            {
                ErroMensagem = "O valor rateado deve ser exatamente igual ao valor da parcela.";
                return;
            }

            // Set before the await so the re-render during the save disables the button. The
            // finally block resets it whether the save succeeds, fails or throws.
            salvando = true;
            try
            {
                // The whole current list is sent, including splits loaded at startup, replacing
                // the saved state for ParcelaId as a unit.
                var resultado = EhPagamento
                    ? await Repo.SalvarRateioPagamentoAsync(ParcelaId, Rateios)
                    : await Repo.SalvarRateioRecebimentoAsync(ParcelaId, Rateios);

                if (resultado.Sucesso)
                {
                    // The dialog closes only on success. A failure result or an exception keeps it
                    // open with the error shown and the list intact, so the user can retry.
                    MudDialog.Close(DialogResult.Ok(true));
                }
                else
                {
                    ErroMensagem = resultado.Erro;
                }
            }
            catch (Exception ex)
            {
                ErroMensagem = $"Erro ao salvar: {ex.Message}";
            }
            finally
            {
                salvando = false;
            }
        }

        /// <summary>
        /// Closes without saving. All changes made in the dialog live only in Rateios and are
        /// discarded.
        /// </summary>
        private void Cancelar() => MudDialog.Cancel();
    }
}
