/*
 * Keeps the app's current MudBlazor theme. It reads the theme id from the Configuracoes row keyed
 * "TemaSelecionado" when the service is constructed, and writes the id back whenever AlterarTema
 * selects a different theme. Each database step opens its own DI scope and resolves AppDbContext
 * inside it, so no context is held between calls. Once a change is stored, OnThemeChanged tells
 * subscribers to re-read TemaAtual.
 */
using Horizon.Infra.Data;
using Microsoft.EntityFrameworkCore;
using MudBlazor;

namespace Horizon.Blazor.Components.Layout
{
    public class ThemeService
    {
        private readonly IServiceScopeFactory _scopeFactory;

        public event Action OnThemeChanged;
        public MudTheme TemaAtual { get; private set; }

        public ThemeService(IServiceScopeFactory scopeFactory)
        {
            _scopeFactory = scopeFactory;

            // The constructor queries the database synchronously, so building this service needs a
            // working AppDbContext.
            TemaAtual = CarregarTemaSalvo();
        }

        private MudTheme CarregarTemaSalvo()
        {
            using var scope = _scopeFactory.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            var config = db.Configuracoes.FirstOrDefault(c => c.Chave == "TemaSelecionado");
            // Id 4 is used when the row is missing or its Valor does not parse as an int, such as
            // "abc".
            int temaId = 4;
            if (config != null && int.TryParse(config.Valor, out int idSalvo))
            {
                temaId = idSalvo;
            }

            return AppThemes.ObterTema(temaId);
        }

        public void AlterarTema(int temaId)
        {
            var novoTema = AppThemes.ObterTema(temaId);
            // An equal theme returns early, with no write and no event.
            if (TemaAtual == novoTema) return;

            TemaAtual = novoTema;
            SalvarTemaNoBanco(temaId);

            OnThemeChanged?.Invoke();
        }

        private void SalvarTemaNoBanco(int temaId)
        {
            using var scope = _scopeFactory.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();

            var config = db.Configuracoes.FirstOrDefault(c => c.Chave == "TemaSelecionado");
            if (config == null)
            {
                config = new Horizon.Domain.Entities.ConfiguracaoApp
                {
                    Chave = "TemaSelecionado",
                    Valor = temaId.ToString()
                };
                db.Configuracoes.Add(config);
            }
            else
            {
                config.Valor = temaId.ToString();
                db.Configuracoes.Update(config);
            }
            db.SaveChanges();
        }
    }
}
