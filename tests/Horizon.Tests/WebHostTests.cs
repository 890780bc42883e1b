using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Horizon.Tests;

/// <summary>
/// Program.cs puts HorizonWeb.db in the current directory, which these tests point at a temp
/// folder; the collection runs alone, as the current directory is the whole process's.
/// </summary>
[CollectionDefinition(nameof(WebHostTests), DisableParallelization = true)]
[Collection(nameof(WebHostTests))]
public class WebHostTests
{
    [Fact]
    public async Task Host_answers_home_with_the_menu_an_authorize_page_by_address_and_an_unknown_address_with_not_found()
    {
        var pasta = Directory.CreateTempSubdirectory("horizon-web-").FullName;
        var anterior = Directory.GetCurrentDirectory();
        // The factory finds 004's content root through this manifest, in the current directory.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "MvcTestingAppManifest.json"), Path.Combine(pasta, "MvcTestingAppManifest.json"));
        Directory.SetCurrentDirectory(pasta);
        try
        {
            await using var fabrica = new WebApplicationFactory<Program>();
            var cliente = fabrica.CreateClient();

            var inicio = WebUtility.HtmlDecode(await cliente.GetStringAsync("/"));
            Assert.Contains("Bem-vindo ao Horizon Desk", inicio);
            foreach (var modulo in new[] { "Essenciais", "Contas a Pagar", "Contas a Receber", "Caixas e Bancos", "Cartões de Crédito", "Fluxo de Caixa", "Projetos", "Ajuda", "Tema" })
                Assert.Contains(modulo, inicio);
            foreach (var href in new[] { "/banco", "/contaspagar", "/contasreceber", "/conciliacao", "/cartaocredito", "/fluxocaixadashboard", "/projeto", "/ajudabanco" })
                Assert.Contains($"href=\"{href}\"", inicio);
            Assert.True(File.Exists(Path.Combine(pasta, "HorizonWeb.db")));

            // A page marked [Authorize] answers by its typed address too (the sign-in stand-in).
            var relatorio = await cliente.GetAsync("/relatoriobancos");
            Assert.Equal(HttpStatusCode.OK, relatorio.StatusCode);
            Assert.Contains("Gerar PDF", WebUtility.HtmlDecode(await relatorio.Content.ReadAsStringAsync()));

            var resposta = await cliente.GetAsync("/endereco-que-nao-existe");
            Assert.Equal(HttpStatusCode.NotFound, resposta.StatusCode);
            Assert.Contains("Página não encontrada", WebUtility.HtmlDecode(await resposta.Content.ReadAsStringAsync()));
        }
        finally
        {
            Directory.SetCurrentDirectory(anterior);
        }
    }
}
