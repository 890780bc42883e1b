/*
 * Carries one PIX key, its type, and whether it is the default.
 */
namespace Horizon.Application.DTOs.Essenciais;

public class ChavePixDto
{
    public int Id { get; set; }
    public string TipoChave { get; set; } = string.Empty;
    public string Chave { get; set; } = string.Empty;
    public bool Padrao { get; set; }
}
